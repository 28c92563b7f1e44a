using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Grand_Class_Melee
{
    /// <summary>
    /// Off-screen target of a fixed virtual size that every frame is drawn into, then scaled onto
    /// the back buffer with its aspect ratio kept; the rest of the back buffer shows as bars.
    /// </summary>
    class VirtualScreen
    {
        private readonly int virtualWidth;
        private readonly int virtualHeight;
        private readonly GraphicsDevice graphicsDevice;
        private readonly RenderTarget2D screen;

        private Point physicalSize;
        private Rectangle area;

        public VirtualScreen(int width, int height, GraphicsDevice graphicsDevice)
        {
            virtualWidth = width;
            virtualHeight = height;
            this.graphicsDevice = graphicsDevice;
            screen = new RenderTarget2D(graphicsDevice, width, height, false, graphicsDevice.PresentationParameters.BackBufferFormat, DepthFormat.Depth24);
            PhysicalResolutionChanged();
        }

        /// <summary>
        /// Fits the virtual screen into the back buffer, centred, as large as the aspect ratio
        /// allows.
        /// </summary>
        public void PhysicalResolutionChanged()
        {
            physicalSize = new Point(graphicsDevice.PresentationParameters.BackBufferWidth, graphicsDevice.PresentationParameters.BackBufferHeight);
            float scale = MathHelper.Min((float)physicalSize.X / virtualWidth, (float)physicalSize.Y / virtualHeight);
            int width = (int)(virtualWidth * scale);
            int height = (int)(virtualHeight * scale);
            area = new Rectangle((physicalSize.X - width) / 2, (physicalSize.Y - height) / 2, width, height);
        }

        /// <summary>
        /// Catches a back buffer that changed size without a notice.
        /// </summary>
        public void Update()
        {
            if (physicalSize.X != graphicsDevice.PresentationParameters.BackBufferWidth
                || physicalSize.Y != graphicsDevice.PresentationParameters.BackBufferHeight)
                PhysicalResolutionChanged();
        }

        public void BeginCapture()
        {
            graphicsDevice.SetRenderTarget(screen);
        }

        public void EndCapture()
        {
            graphicsDevice.SetRenderTarget(null);
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(screen, area, Color.White);
        }
    }
}
