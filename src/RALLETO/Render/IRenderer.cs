using ALBEMEX;
using ALBEMEX.Direct2D;
using ALBEMEX.DirectWrite;

namespace RALLETO.Render
{
    /// <summary>
    /// Interface for a renderer.
    /// </summary>
    interface IRenderer
    {
        /// <summary>
        /// Loads all required resources.
        /// </summary>
        /// <param name="renderTarget">Render target.</param>
        /// <param name="factory">Direct2D factory</param>
        /// <param name="writeFactory">DirectWrite factory</param>
        void Load(D2D1HwndRenderTarget renderTarget, D2D1Factory factory, DWriteFactory writeFactory);

        /// <summary>
        /// Unloads all resources (i.e. makes a backup copy if needed).
        /// </summary>
        void Unload();
        
        /// <summary>
        /// Called with the new client size in pixels.
        /// </summary>
        void Resize(Vector2u size);

        /// <summary>
        /// Draws one frame using resources obtained in Load.
        /// </summary>
        void Render();
    }
}
