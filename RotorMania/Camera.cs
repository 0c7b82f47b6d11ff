using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace RotorMania
{
    /// <summary>
    /// Enables the user to tweak various attributes of a
    /// Camera: distance, elevation, pitch; just to name
    /// a few.
    /// </summary>
    public sealed class Camera
    {
        /// <summary>
        /// Elevation is clamped to the range -10 to 80 degrees.
        /// </summary>
        public static readonly float MaxCameraXAngle = 80.0f;
        public static readonly float MinCameraXAngle = -10.0f;
        private static readonly float DefaultDistance = 120.0f;

        /// <summary>
        /// The rotor can be viewed from any of these 4 spots:
        /// front, back, left and right.
        /// </summary>
        /// 
        public enum CameraLocation { Front, Back, Left, Right }

        /// <summary>
        /// These initial values are overwritten by Reset, which the constructor always calls.
        /// </summary>
        private Vector3 cameraPosition = new Vector3(0.0f, 0.0f, DefaultDistance);
        private Vector3 cameraLookAt = new Vector3(0.0f, 0.0f, 0.0f);
        private Matrix cameraViewMatrix = Matrix.Identity;
        private Matrix cameraProjectionMatrix = Matrix.Identity;
        /// <summary>
        /// A negative distance puts the camera on the negative Z side before the rotation; with the
        /// 180 degree default yaw it ends up at positive Z, facing the origin.
        /// </summary>
        private float cameraDistance = -DefaultDistance;
        private float cameraYAngle = 180.0f;
        private float cameraXAngle = 10.0f;

        private readonly string name;

        private GraphicsDeviceManager graphics = null;

        /// <summary>
        /// The camera's name.
        /// </summary>

        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// Gets or sets the value of the camera's distance.
        /// </summary>

        public float Distance
        {

            set
            {
                cameraDistance = value;
                RecalculateCameraPosition();
            }
            get
            {
                return cameraDistance;
            }
        }

        /// <summary>
        /// Gets the camera's View Matrix.
        /// </summary>

        public Matrix ViewMatrix
        {
            get { return cameraViewMatrix; }
        }

        /// <summary>
        /// Gets the camera's Projection Matrix.
        /// </summary>

        public Matrix ProjectionMatrix
        {
            get { return cameraProjectionMatrix; }
        }

        /// <summary>
        /// Gets or sets the angle used to rotate the camera around
        /// the Y axis.
        /// </summary>
        /// 
        /// <remarks>
        /// Make sure to wrap the angle on [0..360] so when the user reaches a
        /// critical zero, we restart going back to 359, 358, etc.. 
        /// </remarks>
        /// 

        public float Angle
        {
            get
            {
                return cameraYAngle;
            }
            set
            {
                cameraYAngle = value;
                NormalizeCameraAngle();
                RecalculateCameraPosition();
            }
        }

        /// <summary>
        /// Gets or sets the elevation, used to rotate the camera
        /// around the X axis.
        /// </summary>
        /// 
        /// <remarks>
        /// Normalize against MinCameraXAngle and MaxCameraXAngle in
        /// order to limit the angle's depth.
        /// </remarks>
        /// 

        public float Elevation
        {
            get
            {
                return cameraXAngle;
            }
            set
            {
                cameraXAngle = value;

                if (cameraXAngle > MaxCameraXAngle)
                    cameraXAngle = MaxCameraXAngle;

                if (cameraXAngle < MinCameraXAngle)
                    cameraXAngle = MinCameraXAngle;

                RecalculateCameraPosition();
            }
        }

        /// <summary>
        /// Gets the camera's location (front, back, right, left) with regards
        /// to the origin.
        /// </summary>
        /// 
        /// <remarks>
        /// We return the best approximation we can think of, so what we
        /// calculate here is just an approximation. 
        /// </remarks>

        public CameraLocation Location
        {
            get
            {
                CameraLocation result = CameraLocation.Front;

                // Limits at 45, 135, 225 and 315 degrees go to Left or Right, and angles between
                // 135 and 225 give Front. Front is also the default if no test matches.
                if (cameraYAngle >= 225.0f && cameraYAngle <= 315.0f)
                    result = CameraLocation.Right;
                else if (cameraYAngle >= 0.0f && cameraYAngle < 45.0f || cameraYAngle > 315.0f && cameraYAngle < 360.0f)
                    result = CameraLocation.Back;
                else if (cameraYAngle > 135.0f && cameraYAngle < 225.0f)
                    result = CameraLocation.Front;
                else if (cameraYAngle >= 45.0f && cameraYAngle <= 135.0f)
                    result = CameraLocation.Left;

                return result;
            }
        }

        public Vector3 LookAt
        {
            get
            {
                return cameraLookAt;
            }
            set
            {
                // The position is moved by old minus new target, the opposite direction from the
                // target move, but RecalculateCameraPosition then rebuilds the position from the
                // angles anyway.
                Vector3 delta = cameraLookAt - value;

                cameraLookAt = value;
                cameraPosition += delta;

                RecalculateCameraPosition();
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="graphics">
        /// Required for setting ProjectionMatrix. 
        /// </param>
        /// <param name="name">
        /// The friendly name of the camera.
        /// </param>
        /// <param name="distance">
        /// The current distance the camera is at compared to the origin of
        /// the graphical device's world space.
        /// </param>

        public Camera(GraphicsDeviceManager graphics, string name, float distance)
        {
            cameraDistance = distance;

            // Reset reads cameraDistance, so the distance must be set first.
            Reset(graphics);

            this.name = name;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="graphics">
        /// Required for setting ProjectionMatrix. 
        /// </param>

        public Camera (GraphicsDeviceManager graphics)
            : this(graphics, "DefaultCamera", -DefaultDistance)
        {
           
        }

        /// <summary>
        /// Recalculates the camera's position, used after the user rotates
        /// the camera (changes of camera angle).
        /// </summary>

        private void RecalculateCameraPosition()
        {
            // Any change to distance, yaw, elevation or target goes through here, keeping the view
            // matrix in step with the position.
            cameraPosition = GetCameraPosition(cameraDistance, cameraYAngle, cameraXAngle);
            cameraViewMatrix = Matrix.CreateLookAt(cameraPosition, cameraLookAt, Vector3.Up);
        }

        /// <summary>
        /// Returns the position of the camera based on the camera's distance and angle.
        /// </summary>
        /// 

        public Vector3 GetCameraPosition(float distance, float angleY, float angleX)
        {
            // The offset is turned by elevation first, then by yaw, then moved to the target; with
            // zero angles, distance -120 and the target at the origin, the camera sits at (0, 0,
            // -120).
            return Vector3.Transform(new Vector3(0, 0, distance),
                                     Matrix.CreateRotationX(MathHelper.ToRadians(angleX)) *
                                     Matrix.CreateRotationY(MathHelper.ToRadians(angleY))
                                     * Matrix.CreateTranslation(LookAt));
        }

        /// <summary>
        /// Normalizes the value of CameraYAngle between [0..360].
        /// </summary>

        private void NormalizeCameraAngle()
        {
            // Normalize the angle making sure it's value is kept between 0 and 360

            if (cameraYAngle < 0.0f)
                cameraYAngle = 360.0f + cameraYAngle;

            // One subtraction is enough only for changes smaller than a full turn: -30 becomes
            // 330, and 370 becomes 10, but 800 becomes 440 and stays above 360.
            if (cameraYAngle >= 360.0f)
                cameraYAngle = cameraYAngle - 360.0f;

        }

        /// <summary>
        /// Resets the state of the camera to its original state.
        /// </summary>

        internal void Reset(GraphicsDeviceManager graphics)
        {
            // used for setting the Projection Matrix

            this.graphics = graphics;

            // Reset the camera's position to initial value

            cameraPosition = new Vector3(0.0f, 0.0f, cameraDistance);

            // Reset the camera's look at to initial value

            cameraLookAt = new Vector3(0.0f, 0.0f, 0.0f);

            // Reset the camera's view matrix to initial value

            cameraViewMatrix = Matrix.Identity;

            // Reset the camera's YAngle (rotation) to its initial value

            cameraYAngle = 180.0f;


            // Reset the camera's xAngle (elevation) to its initial value

            cameraXAngle = 10.0f;

            // Reset the camera's Projection Matrix to the initial value

            cameraProjectionMatrix = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45.0f),
                                                                         graphics.GraphicsDevice.Viewport.AspectRatio,
                                                                         1.0f, 10000.0f);

            // Recalculate the camera position

            RecalculateCameraPosition();
        }

        /// <summary>
        /// Projects a 3D vector to a 2D vector. The Z component of the projected
        /// vector is discarded.
        /// </summary>
        /// 
        /// <param name="point">
        /// The 3D point used for the projection.
        /// </param>
        /// 
        /// <returns>
        /// A 2D point based on the projection.
        /// </returns>

        public Vector2 Project(Vector3 point)
        {
            // The world matrix is Identity, so the point is taken as already being in world space.
            Vector3 projection = graphics.GraphicsDevice.Viewport.Project(point, cameraProjectionMatrix, cameraViewMatrix, Matrix.Identity);
            return new Vector2(projection.X, projection.Y);
        }

        /// <summary>
        /// Calculates the area required to display an object 
        /// </summary>
        /// <param name="width">The width of the object.</param>
        /// <param name="height">The height of the object.</param>
        /// <returns>The projected size of the object.</returns>
        public Vector2 Measure(float width, float height)
        {
            Vector2 size = new Vector2();

            Vector3 p1 = new Vector3(width, height, 0.0f);
            // The size is the screen distance between the projections of (width, height) and the
            // origin, so it is exact only for objects near the origin plane.
            Vector2 projection = Project(p1);

            Vector3 p2 = new Vector3(0.0f, 0.0f, 0.0f);
            size = projection - Project(p2);

            size.X = Math.Abs(size.X);
            size.Y = Math.Abs(size.Y);

            return size;
        }

        /// <summary>
        /// Unprojects a 2D vector to a 3D vector, scaled by the camera's distance.
        /// </summary>
        /// 
        /// <param name="point">
        /// The 2D vector used for the un-projection; its Z component is taken as zero.
        /// </param>
        /// 
        /// <returns>
        /// The un-projected 3D vector.
        /// </returns>

        public Vector3 Unproject(Vector2 point)
        {
            Viewport viewport = graphics.GraphicsDevice.Viewport;

            Vector3 unproject = viewport.Unproject(new Vector3(point, 0), cameraProjectionMatrix, cameraViewMatrix, Matrix.Identity);

            // Scaling by -cameraDistance is positive with the default negative distance; X and Y
            // are scaled but Z is not.
            unproject.X = unproject.X * -cameraDistance;
            unproject.Y = unproject.Y * -cameraDistance;

            return unproject;
        }
    }
}
