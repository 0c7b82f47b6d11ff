// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework.Graphics). Nothing is drawn in pixels and
// 3D draws do nothing. The 2D draws of a frame paint a character grid of the viewport, one cell
// per 8x16 pixels, which Present writes to the terminal: a string is its text, a texture its
// asset's name, blank to its drawn width; later draws paint over earlier ones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using SN = System.Numerics;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// The type and state members and most enums here only hold what they are given. The comments
    /// below mark where the stub's behaviour differs from XNA's.
    /// </summary>
    public enum SpriteBlendMode { None, AlphaBlend }
    public enum SpriteSortMode { Deferred, Immediate }
    public enum SaveStateMode { None, SaveState }
    public enum CullMode { None, CullCounterClockwiseFace }
    public enum Blend { SourceAlpha, InverseSourceAlpha }
    public enum CompareFunction { LessEqual }
    public enum SurfaceFormat { Color, Single }
    public enum DepthFormat { Depth24Stencil8 }
    public enum DeviceType { Hardware }
    public enum PrimitiveType { TriangleList }
    public enum MultiSampleType { None }
    [Flags] public enum ClearOptions { Target = 1, DepthBuffer = 2 }

    public struct Viewport
    {
        public int X, Y, Width, Height;
        public float MinDepth, MaxDepth;

        public float AspectRatio { get { return (float)Width / Height; } }
        public Rectangle TitleSafeArea { get { return new Rectangle(X, Y, Width, Height); } }

        /// <summary>World to screen: through the three matrices, then the perspective divide.</summary>
        public Vector3 Project(Vector3 source, Matrix projection, Matrix view, Matrix world)
        {
            SN.Vector4 v = SN.Vector4.Transform(new SN.Vector4(source, 1), (world * view * projection).m);
            v /= v.W;
            return new Vector3((v.X + 1) * 0.5f * Width + X, (1 - v.Y) * 0.5f * Height + Y, v.Z * (MaxDepth - MinDepth) + MinDepth);
        }

        public Vector3 Unproject(Vector3 source, Matrix projection, Matrix view, Matrix world)
        {
            SN.Vector4 v = new SN.Vector4((source.X - X) / Width * 2 - 1, 1 - (source.Y - Y) / Height * 2, (source.Z - MinDepth) / (MaxDepth - MinDepth), 1);
            v = SN.Vector4.Transform(v, Matrix.Invert(world * view * projection).m);
            return new Vector3(v.X / v.W, v.Y / v.W, v.Z / v.W);
        }
    }

    public class PresentationParameters
    {
        public SurfaceFormat BackBufferFormat { get; set; }
        public int BackBufferWidth { get; set; }
        public int BackBufferHeight { get; set; }
        public int FullScreenRefreshRateInHz { get; set; }
        public bool IsFullScreen { get; set; }
    }

    public class DisplayMode
    {
        public int Width { get; internal set; }
        public int Height { get; internal set; }
        public SurfaceFormat Format { get { return SurfaceFormat.Color; } }
        public int RefreshRate { get { return 60; } }
    }

    public class DisplayModeCollection : IEnumerable<DisplayMode>
    {
        internal readonly List<DisplayMode> modes = new List<DisplayMode>();
        public IEnumerator<DisplayMode> GetEnumerator() { return modes.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>An adapter with fixed modes; the largest, 1280x720, fills a 160x45 terminal.</summary>
    public class GraphicsAdapter
    {
        public static readonly GraphicsAdapter DefaultAdapter = new GraphicsAdapter();

        GraphicsAdapter()
        {
            foreach (int[] size in new[] { new[] { 640, 480 }, new[] { 800, 600 }, new[] { 1024, 768 }, new[] { 1280, 720 } })
                SupportedDisplayModes.modes.Add(new DisplayMode { Width = size[0], Height = size[1] });
        }

        public DisplayModeCollection SupportedDisplayModes { get; } = new DisplayModeCollection();
        /// <summary>
        /// The current mode is always the last listed one, 1280x720, whatever the desktop uses,
        /// whereas XNA reports the desktop's actual display mode.
        /// </summary>
        public DisplayMode CurrentDisplayMode { get { return SupportedDisplayModes.modes.Last(); } }

        /// <summary>
        /// Always true, whatever the arguments; XNA asks the adapter whether the depth format can
        /// go with the render target format.
        /// </summary>
        public bool CheckDepthStencilMatch(DeviceType deviceType, SurfaceFormat adapterFormat, SurfaceFormat renderTargetFormat, DepthFormat depthFormat) { return true; }
    }

    public class RenderState
    {
        public CullMode CullMode { get; set; }
        public bool AlphaBlendEnable { get; set; }
        public bool AlphaTestEnable { get; set; }
        public bool DepthBufferEnable { get; set; }
        public bool DepthBufferWriteEnable { get; set; }
        public CompareFunction DepthBufferFunction { get; set; }
        public Blend SourceBlend { get; set; }
        public Blend DestinationBlend { get; set; }
    }

    public struct VertexElement { }

    public struct VertexPositionNormalTexture
    {
        public static readonly VertexElement[] VertexElements = new VertexElement[3];
    }

    public class VertexDeclaration
    {
        public VertexDeclaration(GraphicsDevice graphicsDevice, VertexElement[] elements) { }
    }

    public class VertexBuffer { }
    public class IndexBuffer { }

    public class VertexStream
    {
        public void SetSource(VertexBuffer vertexBuffer, int offsetInBytes, int vertexStride) { }
    }

    public class GraphicsDevice
    {
        const int CellWidth = 8, CellHeight = 16;
        static readonly TimeSpan ShowInterval = TimeSpan.FromMilliseconds(100);

        readonly char[][] grid;
        string shown;
        readonly Stopwatch sinceShown = new Stopwatch();

        internal GraphicsDevice(PresentationParameters parameters)
        {
            PresentationParameters = parameters;
            Viewport = new Viewport { Width = parameters.BackBufferWidth, Height = parameters.BackBufferHeight, MaxDepth = 1 };
            grid = new char[Viewport.Height / CellHeight][];
            for (int row = 0; row < grid.Length; row++)
                grid[row] = new char[Viewport.Width / CellWidth];
            Clear(Color.Black);
        }

        public Viewport Viewport { get; set; }
        public PresentationParameters PresentationParameters { get; private set; }
        public DisplayMode DisplayMode { get { return GraphicsAdapter.DefaultAdapter.CurrentDisplayMode; } }
        public RenderState RenderState { get; } = new RenderState();
        public VertexDeclaration VertexDeclaration { get; set; }
        public VertexStream[] Vertices { get; } = { new VertexStream() };
        public IndexBuffer Indices { get; set; }
        public DepthStencilBuffer DepthStencilBuffer { get; set; }

        public void Clear(Color color)
        {
            // The color is ignored and every cell just becomes a space, where XNA fills the target
            // with that color.
            foreach (char[] row in grid)
                Array.Fill(row, ' ');
        }

        /// <summary>
        /// Options, depth and stencil are ignored and the grid is always blanked, unlike XNA, which
        /// clears only the buffers named.
        /// </summary>
        public void Clear(ClearOptions options, Color color, float depth, int stencil) { Clear(color); }
        /// <summary>
        /// Does nothing, so 2D draws meant for a render target still land in the screen grid; in
        /// XNA they go to the target.
        /// </summary>
        public void SetRenderTarget(int renderTargetIndex, RenderTarget2D renderTarget) { }
        public void DrawIndexedPrimitives(PrimitiveType primitiveType, int baseVertex, int minVertexIndex, int numVertices, int startIndex, int primitiveCount) { }

        /// <summary>Paints text into the grid from the cell holding the position, over width pixels.</summary>
        internal void Paint(string text, Vector2 position, float width)
        {
            int row = (int)Math.Floor(position.Y / CellHeight);
            int column = (int)Math.Floor(position.X / CellWidth);
            int count = (int)Math.Min(width / CellWidth, Viewport.Width);
            text = text.PadRight(count);
            if (row < 0 || row >= grid.Length)
                return;
            for (int i = 0; i < count; i++)
                if (column + i >= 0 && column + i < grid[row].Length)
                    grid[row][column + i] = text[i];
        }

        /// <summary>Writes a changed frame to the terminal, at most ten times a second.</summary>
        internal void Present()
        {
            string frame = ToString();
            if (frame != shown && (!sinceShown.IsRunning || sinceShown.Elapsed >= ShowInterval))
            {
                shown = frame;
                sinceShown.Restart();
                Console.Out.Write((Console.IsOutputRedirected ? "" : "\x1b[H\x1b[2J") + frame + "\n");
                Console.Out.Flush();
            }
        }

        /// <summary>The grid of the last frame drawn, one line a row.</summary>
        public override string ToString()
        {
            return string.Join("\n", grid.Select(row => new string(row).TrimEnd()));
        }
    }

    public class Texture { }

    public class Texture2D : Texture
    {
        internal Texture2D(string name, int width, int height)
        {
            Name = name;
            Width = width;
            Height = height;
        }

        internal string Name { get; private set; }
        public int Width { get; private set; }
        public int Height { get; private set; }
    }

    public class RenderTarget2D
    {
        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format)
        {
            GraphicsDevice = graphicsDevice;
            Width = width;
            Height = height;
            Format = format;
        }

        public GraphicsDevice GraphicsDevice { get; private set; }
        public int Width { get; private set; }
        public int Height { get; private set; }
        public SurfaceFormat Format { get; private set; }
        public MultiSampleType MultiSampleType { get { return MultiSampleType.None; } }
        public int MultiSampleQuality { get { return 0; } }

        /// <summary>
        /// Gives a new texture of the target's size named rendertarget, not the image rendered to
        /// it as XNA does, so drawing it paints that name.
        /// </summary>
        public Texture2D GetTexture() { return new Texture2D("rendertarget", Width, Height); }
    }

    public class DepthStencilBuffer
    {
        public DepthStencilBuffer(GraphicsDevice graphicsDevice, int width, int height, DepthFormat format, MultiSampleType multiSampleType, int multiSampleQuality)
        {
            Format = format;
        }

        public DepthFormat Format { get; private set; }
    }

    /// <summary>Measures with an advance of half its size a character, and a line of its size.</summary>
    public class SpriteFont
    {
        readonly int size;

        internal SpriteFont(int size) { this.size = size; }

        public Vector2 MeasureString(string text) { return new Vector2(text.Length * size / 2f, size); }
    }

    public class SpriteBatch : IDisposable
    {
        readonly GraphicsDevice device;

        public SpriteBatch(GraphicsDevice graphicsDevice) { device = graphicsDevice; }

        /// <summary>
        /// Begin and End do nothing and each Draw paints at once, so later calls always paint over
        /// earlier ones whatever sort mode is passed; XNA's deferred batch draws only at End.
        /// </summary>
        public void Begin() { }
        public void Begin(SpriteBlendMode blendMode) { }
        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode) { }
        public void End() { }
        public void Dispose() { }

        public void Draw(Texture2D texture, Vector2 position, Color color) { device.Paint(texture.Name, position, texture.Width); }
        /// <summary>
        /// The source rectangle and the tint are ignored, and the texture's full width is painted,
        /// unlike XNA, which draws only the part inside the source rectangle.
        /// </summary>
        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color) { Draw(texture, position, color); }
        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color)
        {
            device.Paint(texture.Name, new Vector2(destinationRectangle.X, destinationRectangle.Y), destinationRectangle.Width);
        }

        /// <summary>
        /// The font is ignored: each character fills one 8-pixel cell rather than the glyph widths
        /// XNA draws, so the width painted can differ from what MeasureString reports.
        /// </summary>
        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color) { device.Paint(text, position, text.Length * 8); }
    }

    public class EffectParameter
    {
        /// <summary>
        /// Every SetValue overload discards its value, where XNA hands it to the effect.
        /// </summary>
        public void SetValue(float value) { }
        public void SetValue(Vector4 value) { }
        public void SetValue(Matrix value) { }
        public void SetValue(Texture value) { }
    }

    public class EffectPass
    {
        public void Begin() { }
        public void End() { }
    }

    public class EffectTechnique
    {
        public List<EffectPass> Passes { get; } = new List<EffectPass>();
    }

    public class Effect
    {
        internal Effect() { }

        public Dictionary<string, EffectTechnique> Techniques { get; } = new Dictionary<string, EffectTechnique>();
        public Dictionary<string, EffectParameter> Parameters { get; } = new Dictionary<string, EffectParameter>();
        public EffectTechnique CurrentTechnique { get; set; }

        public void Begin() { }
        public void Begin(SaveStateMode saveStateMode) { }
        public void End() { }
    }

    public class BasicEffect : Effect
    {
        public Matrix World { get; set; }
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }
        public Vector3 DiffuseColor { get; set; }
        public Texture2D Texture { get; set; }
        public bool TextureEnabled { get; set; }
        public bool PreferPerPixelLighting { get; set; }

        public void EnableDefaultLighting() { }
    }

    public class ModelMeshPart
    {
        public int StreamOffset { get; set; }
        public int VertexStride { get; set; }
        public int BaseVertex { get; set; }
        public int NumVertices { get; set; }
        public int StartIndex { get; set; }
        public int PrimitiveCount { get; set; }
    }

    public class ModelMesh
    {
        public Effect[] Effects { get; } = new Effect[0];
        public ModelMeshPart[] MeshParts { get; } = new ModelMeshPart[0];
        public VertexBuffer VertexBuffer { get; set; }
        public IndexBuffer IndexBuffer { get; set; }

        public void Draw() { }
    }

    /// <summary>A model has no meshes, so drawing it draws nothing.</summary>
    public class Model
    {
        internal Model() { }

        public ModelMesh[] Meshes { get; } = new ModelMesh[0];
    }
}
