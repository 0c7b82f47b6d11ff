using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace RotorMania
{
    /// <summary>
    /// Static holder for the shaders and render targets of the depth-of-field pipeline. Init must
    /// run before Update or Draw, because every effect and target field is null until then.
    /// </summary>
    public sealed class GraphicsProxy
    {

      #region " Attributes"
        static float width;
        static float height;

        /// <summary>
        /// The device manager handed to Init, and the sprite batch made on its device there.
        /// </summary>
        static GraphicsDeviceManager graphics;
        static SpriteBatch spriteBatch;

        static Effect effect;
        static Effect effectPostDoF; //Shader used to apply the DoF
        static Effect effectPostBlur; //Shader used to generate the blurred image

        static EffectTechnique environmentShader;
        static EffectTechnique depthMapShader;
        static EffectTechnique DoFShader;

        static float x = 0;
        static float y = 0;
        
        static Vector2 moveObject = new Vector2(0, 0);

     
        //Variables used to storage stages information for the DoF
        static float DoFRange = 10.0f;
        /// <summary>
        /// Focus distance measured from the eye, which Update places at z = 80: 80 - 10 = 70.
        /// </summary>
        static float DoFDistance = (80.0f - 10.0f);


        /// <summary>
        /// All four render targets get the back-buffer size, so each full-screen sprite draw maps
        /// one texel to one pixel.
        /// </summary>
        static RenderTarget2D renderTarget; //Render target used to store the scene
        static Texture2D SceneTexture; //texture used to stote the result image (not blured) from the scene

        static RenderTarget2D renderBluredTarget; //render target used to store the result blurred image
        static Texture2D BlureSceneTexture; //texture used to storage te result image blured

        static RenderTarget2D renderBluredTarget2;

        //Variables used to get the depth map from the scene
        static RenderTarget2D depthRT;
        /// <summary>
        /// Paired with depthRT. It takes the same width, height and multisample settings so the two
        /// can be bound together.
        /// </summary>
        static DepthStencilBuffer depthSB;
        static Texture2D depth1Texture;

        //Variables used to storage the DoF prameters
        static float focusDistance = 0;
        static float focusRange = 0;
        static float nearClip = 0;
        static float farClip = 0;
        /// <summary>
        /// Clip planes handed to SetShaderParameters on every Draw.
        /// </summary>
        static float NearPlane = 1;
        static float FarPlane = 1000;
      #endregion

      #region " Methods"
        /// <summary>
        /// Loads the three effects, then builds targets from the current back buffer. Targets made
        /// here do not follow a later change of back-buffer size.
        /// </summary>
        public static void Init(GraphicsDeviceManager graphics, ContentManager content)
        {
            GraphicsProxy.graphics = graphics;
            spriteBatch = new SpriteBatch(graphics.GraphicsDevice);
            effect = content.Load<Effect>("Fx\\Shader");
            effectPostDoF = content.Load<Effect>("Fx\\PostProcessDoF");
            effectPostBlur = content.Load<Effect>("Fx\\PostProcessBlur");
            PresentationParameters pp = graphics.GraphicsDevice.PresentationParameters;
            renderTarget = new RenderTarget2D(graphics.GraphicsDevice, pp.BackBufferWidth,pp.BackBufferHeight,1, graphics.GraphicsDevice.DisplayMode.Format);
            // SurfaceFormat.Single holds one 32-bit float per pixel, which is enough for a depth
            // value.
            depthRT = new RenderTarget2D(graphics.GraphicsDevice, pp.BackBufferWidth, pp.BackBufferHeight, 1, SurfaceFormat.Single);
            renderBluredTarget = new RenderTarget2D(graphics.GraphicsDevice, pp.BackBufferWidth, pp.BackBufferHeight, 1, graphics.GraphicsDevice.DisplayMode.Format);
            renderBluredTarget2 = new RenderTarget2D(graphics.GraphicsDevice, pp.BackBufferWidth, pp.BackBufferHeight, 1, graphics.GraphicsDevice.DisplayMode.Format);
            // Asks for Depth24Stencil8 first. CreateDepthStencil falls back to the device's own
            // depth format if the adapter rejects it.
            depthSB =  CreateDepthStencil(depthRT, DepthFormat.Depth24Stencil8);


            // Techniques are looked up by name, so these strings must match the technique names in
            // Fx\Shader.
            environmentShader = effect.Techniques["EnvironmentShader"];
            depthMapShader = effect.Techniques["DepthMapShader"];
            DoFShader = effect.Techniques["PostProcessBlur"];
        }

        /// <summary>
        /// Pushes the light direction and the eye position to the main effect. The eye sits at z =
        /// 80, offset by x and y.
        /// </summary>
        public static void Update()
        {

            Vector4 vEyePos = new Vector4(x, y, 80.0f, 0.0f);

            Vector4 vecLightDirection = new Vector4(0.0f, 0.0f, 1.0f, 1.0f);

            effect.Parameters["vLightDirection"].SetValue(vecLightDirection);

            effect.Parameters["vecEye"].SetValue(vEyePos);
        }

        /// <summary>
        /// Checks that the hardware adapter supports this depth format together with the display
        /// format and the target's format. If not, it uses the device's current depth format.
        /// </summary>
        static DepthStencilBuffer CreateDepthStencil(RenderTarget2D target, DepthFormat depth)
        {
            if (GraphicsAdapter.DefaultAdapter.CheckDepthStencilMatch(
                DeviceType.Hardware, GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Format, target.Format, depth)) 
            {
                return new DepthStencilBuffer(target.GraphicsDevice, target.Width, target.Height,
                    depth,
                    target.MultiSampleType, target.MultiSampleQuality);
            }
            else
            {
                return CreateDepthStencil(target);
            }
        }

        /// <summary>
        /// Copies size and multisample settings from the target so the buffer can be bound with it.
        /// </summary>
        static DepthStencilBuffer CreateDepthStencil(RenderTarget2D target)
        {
            return new DepthStencilBuffer(target.GraphicsDevice, target.Width, target.Height,
                target.GraphicsDevice.DepthStencilBuffer.Format, target.MultiSampleType,
                target.MultiSampleQuality);
        }


        /// <summary>
        /// Forwards gameObject.position to the fuller overload.
        /// </summary>
        public static void DrawGameObject(GameObject gameObject, Matrix cameraViewMatrix, Matrix cameraProjectionMatrix){
            DrawGameObject(gameObject, gameObject.position, cameraViewMatrix, cameraProjectionMatrix);
        }

        /// <summary>
        /// Every mesh effect is cast to BasicEffect, so a model built with any other effect throws
        /// InvalidCastException here.
        /// </summary>
        public static void DrawGameObject(GameObject gameObject, Vector3 position, Matrix cameraViewMatrix, Matrix cameraProjectionMatrix)
        {
            Model model = gameObject.model;
            BasicEffect effect;
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (Effect currentEffect in mesh.Effects)
                {
                    effect = (BasicEffect)currentEffect;
                    effect.EnableDefaultLighting();
                    effect.PreferPerPixelLighting = true;
                    effect.World = gameObject.Transform;
                    effect.Projection = cameraProjectionMatrix; 
                    effect.View = cameraViewMatrix;
                    effect.DiffuseColor = gameObject.color.ToVector3();

                    //sets texture enabled
                    if (gameObject.texture != null) {
                        effect.Texture = gameObject.texture;
                        effect.TextureEnabled = true;
                    }
                    else {
                        effect.TextureEnabled = false;
                        effect.Texture = null;
                    }
                }
                // Drawn only after every effect of this mesh has been configured.
                mesh.Draw();   
            }
        }

        //used by guide to draw guide
        public static void DrawGameObject(GameObject gameObject, Vector3 position, Vector3 scale, Matrix cameraViewMatrix)
        {
            // Projection is not set here. These effects keep whatever projection they were last
            // given.
            Model model = gameObject.model;
            BasicEffect effect;
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (Effect currentEffect in mesh.Effects)
                {
                    effect = (BasicEffect)currentEffect;
                    effect.EnableDefaultLighting();
                    effect.PreferPerPixelLighting = true;
                    effect.View = cameraViewMatrix;
                    // XNA multiplies row vectors, so the object is first rotated about its own
                    // origin, then scaled, then moved to position.
                    effect.World = Matrix.CreateRotationZ(gameObject.orientation.Z)*Matrix.CreateScale(scale)*Matrix.CreateTranslation(position);
                    effect.DiffuseColor = gameObject.color.ToVector3();
                    
                }
                mesh.Draw();
            }
        }


        /// <summary>
        /// Order matters: depth map, scene into renderTarget, two blur passes (renderBluredTarget,
        /// then renderBluredTarget2), then the composite with the DoF shader into the back buffer.
        /// Each target is unbound before GetTexture, because XNA resolves a target's contents only
        /// when it is no longer set.
        /// </summary>
        public static void Draw(Scene scene)
        {

            Viewport vp = graphics.GraphicsDevice.Viewport;

            //Select shader passes that will generate the texture of the DEPTH MAP
            effect.CurrentTechnique = depthMapShader;
            //Uses de CullFront in order to get backface depths 
            graphics.GraphicsDevice.RenderState.CullMode = CullMode.CullCounterClockwiseFace;
            //Call the depth map generation, sending the storage and the render target object as parameters
            depth1Texture = RenderDepthMap(scene, depthSB, depthRT);
            //Setting to the graphic device that will draw without the CullFace to the main render Target
            graphics.GraphicsDevice.SetRenderTarget(0, renderTarget);
            //Clear the main render target
            graphics.GraphicsDevice.Clear(Color.White);
            //Selects the shader pass that iwll be rendered
            effect.CurrentTechnique = environmentShader;

            //Draws the scene to the main render target
            DrawScene(scene);
            //Resets the main render target to use the device default target
            graphics.GraphicsDevice.SetRenderTarget(0, null);
            //Gets the texture from the main render target
            SceneTexture = renderTarget.GetTexture();


            //Setting to the graphic device that will draw without the CullFace to the ntarget render Target
            //that will storage the blurred scene
            graphics.GraphicsDevice.SetRenderTarget(0, renderBluredTarget);
            //Clear the render target
            graphics.GraphicsDevice.Clear(Color.White);
            //Start spriteBatch using the SpriteBlendMode = Opaque and SaveStateMode = SaveState
            spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            //Apply the first pass of the Blur Shader
            effectPostBlur.Begin();
            effectPostBlur.CurrentTechnique.Passes[0].Begin();

            //Draw the texture of Main Render Target to the buffer Render Target using the shader specified
            spriteBatch.Draw(SceneTexture, new Rectangle(0, 0, vp.Width, vp.Height), Color.White);

            effectPostBlur.CurrentTechnique.Passes[0].End();
            effectPostBlur.End();
            //Finishes the spritebutch
            spriteBatch.End();
            //Resets the render target to storage the blurred scene
            graphics.GraphicsDevice.SetRenderTarget(0, null);
            //Gets the blurred scene texture
            BlureSceneTexture = renderBluredTarget.GetTexture();


            //Setting to the graphic device that will draw without the CullFace to the ntarget render Target
            //that will storage the blurred scene
            graphics.GraphicsDevice.SetRenderTarget(0, renderBluredTarget2);
            //Clear the render target
            graphics.GraphicsDevice.Clear(Color.White);
            //Start spriteBatch using the SpriteBlendMode = Opaque and SaveStateMode = SaveState
            spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Deferred, SaveStateMode.SaveState);

            //Apply the first pass of the Blur Shader
            effectPostBlur.Begin();
            // This second pass blurs the output of the first, so the blur is applied twice.
            effectPostBlur.CurrentTechnique.Passes[0].Begin();

            //Draw the texture of Main Render Target to the buffer Render Target using the shader specified
            spriteBatch.Draw(BlureSceneTexture, new Rectangle(0, 0, vp.Width, vp.Height), Color.White);

            effectPostBlur.CurrentTechnique.Passes[0].End();
            effectPostBlur.End();
            //Finishes the spritebutch
            spriteBatch.End();
            //Resets the render target to storage the blurred scene
            graphics.GraphicsDevice.SetRenderTarget(0, null);
            //Gets the blurred scene texture
            BlureSceneTexture = renderBluredTarget2.GetTexture();



            //Clears the screen with the dark slate blue color
            graphics.GraphicsDevice.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, Color.DarkSlateBlue, 1.0f, 0);
            //Starts sprite batch using the SpriteBlendMode = None
            spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Deferred, SaveStateMode.SaveState);

            //Sets the shader parameters
            SetShaderParameters(scene.Camera.Distance, (scene.Camera.Distance-10) , NearPlane, FarPlane);

            //Starts the DoF shader
            effectPostDoF.Begin();
            // Distance is the camera distance and Range is 10 less. For example, a camera distance
            // of 80 gives a range of 70.
            effectPostDoF.CurrentTechnique.Passes[0].Begin();

            //Sets the depthmap to the shader
            effectPostDoF.Parameters["D1M"].SetValue(depth1Texture);
            //Sets the blurred scene to the shader
            effectPostDoF.Parameters["BlurScene"].SetValue(BlureSceneTexture);
            //Draws the scene texture to the back buffer
            spriteBatch.Draw(SceneTexture, new Rectangle(0, 0, vp.Width, vp.Height), Color.White);
            
            effectPostDoF.CurrentTechnique.Passes[0].End();
            effectPostDoF.End();

            //End the spritebatch
            spriteBatch.End();
        }


        /// <summary>
        /// Far is stored as fC / (fC - nC), not as a distance. With 1 and 1000 it is 1000 / 999 ≈
        /// 1.001. Equal planes divide by zero and give infinity.
        /// </summary>
        static void SetShaderParameters(float fD, float fR, float nC, float fC)
        {
            focusDistance = fD;
            focusRange = fR;
            nearClip = nC;
            farClip = fC / (fC - nC);

            effectPostDoF.Parameters["Distance"].SetValue(focusDistance);
            effectPostDoF.Parameters["Range"].SetValue(focusRange);
            effectPostDoF.Parameters["Near"].SetValue(nearClip);
            effectPostDoF.Parameters["Far"].SetValue(farClip);
        }


        /// <summary>
        /// Swaps dsb in for the depth pass and restores the previous buffer afterwards. Clearing to
        /// black leaves pixels with no geometry at zero.
        /// </summary>
        static Texture2D RenderDepthMap(Scene scene, DepthStencilBuffer dsb, RenderTarget2D rt2D)
        {
            GraphicsDevice gd = graphics.GraphicsDevice;
            gd.RenderState.DepthBufferFunction = CompareFunction.LessEqual;
            gd.SetRenderTarget(0, rt2D);
            DepthStencilBuffer old = gd.DepthStencilBuffer;
            gd.DepthStencilBuffer = dsb;
            gd.Clear(Color.Black);
            DrawScene(scene);
            gd.SetRenderTarget(0, null);
            gd.DepthStencilBuffer = old;
            return rt2D.GetTexture();
        }

        /// <summary>
        /// Draws every object once per pass of effect.CurrentTechnique, so the caller must choose
        /// the technique first. SaveState restores render states when the effect ends.
        /// </summary>
        static void DrawScene(Scene scene)
        {
            //Draws the scene
            effect.Begin(SaveStateMode.SaveState);

            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {
                pass.Begin();

                //Draws the scene
                foreach (GameObject gameObject in scene.GameObjects)
                {  

                Model model = gameObject.model;

                    foreach (ModelMesh mesh in model.Meshes)
                    {
                        foreach (ModelMeshPart part in mesh.MeshParts)
                        {

                            // World * View * Projection is the order XNA's row-vector matrices
                            // need.
                            effect.Parameters["matWorldViewProj"].SetValue( gameObject.Transform * scene.Camera.ViewMatrix * scene.Camera.ProjectionMatrix);
                            effect.Parameters["matInverseWorld"].SetValue(Matrix.Invert(gameObject.Transform));
                            effect.Parameters["vDiffuseColor"].SetValue(gameObject.color.ToVector4());

                            // ColorMap is only written for textured objects. An untextured object
                            // keeps the map set for the previous one.
                            if (gameObject.texture != null)
                            {
                                effect.Parameters["ColorMap"].SetValue(gameObject.texture);
                            }

                            // Binds the mesh's shared vertex and index buffers with this part's
                            // offset and stride. The part's BaseVertex and StartIndex then select
                            // its range.
                            graphics.GraphicsDevice.Vertices[0].SetSource(mesh.VertexBuffer, part.StreamOffset, part.VertexStride);
                            graphics.GraphicsDevice.Indices = mesh.IndexBuffer;
                            
                            graphics.GraphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, part.BaseVertex, 0, part.NumVertices, part.StartIndex, part.PrimitiveCount);
                        }
                    }
                }
                pass.End();
            }
         
           effect.End();
        }
     }
    #endregion
}
