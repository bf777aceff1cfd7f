using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using ALBEMEX;
using ALBEMEX.Direct2D;
using ALBEMEX.DirectWrite;

namespace RALLETO.Render
{
    /// <summary>
    /// A form that paints only through Direct2D: it owns the factories and a render target for its
    /// window, and drives its renderers. A renderer is loaded once the target exists, resized with
    /// the client size in pixels and rendered between BeginDraw and EndDraw on each paint. When
    /// EndDraw reports D2DERR_RECREATE_TARGET, the renderers are unloaded and loaded again on a new
    /// target; they are unloaded when the window goes.
    /// </summary>
    internal class RenderForm : Form
    {
        readonly List<IRenderer> _renderers = new List<IRenderer>();
        readonly D2D1Factory _factory;
        readonly DWriteFactory _writeFactory;
        D2D1HwndRenderTarget _renderTarget;
        int _invalidatePending;

        public RenderForm()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.Opaque | ControlStyles.ResizeRedraw, true);

            _factory = D2D1Factory.Create(D2D1FactoryType.SingleThreaded);
            _writeFactory = DWriteFactory.Create(DWriteFactoryType.Shared);
        }

        /// <summary>
        /// The client size in pixels.
        /// </summary>
        public Vector2u RenderSize
        {
            get { return new Vector2u((uint)Math.Max(0, ClientSize.Width), (uint)Math.Max(0, ClientSize.Height)); }
        }

        /// <summary>
        /// Renderers ask for a repaint from the device's threads, and under Mono a window may be
        /// invalidated only on its own thread: a request from another thread is passed to it, and
        /// further requests wait until that one has run.
        /// </summary>
        public new void Invalidate()
        {
            if (!InvokeRequired)
            {
                base.Invalidate();
                return;
            }

            if (Interlocked.Exchange(ref _invalidatePending, 1) == 0)
            {
                BeginInvoke(new Action(() =>
                {
                    _invalidatePending = 0;
                    base.Invalidate();
                }));
            }
        }

        public void AddRenderer(IRenderer renderer)
        {
            _renderers.Add(renderer);
            if (_renderTarget != null)
            {
                renderer.Load(_renderTarget, _factory, _writeFactory);
                renderer.Resize(RenderSize);
            }
        }

        public void RemoveRenderer(IRenderer renderer)
        {
            if (_renderers.Remove(renderer) && _renderTarget != null)
                renderer.Unload();
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            CreateTarget();
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            ReleaseTarget();
            base.OnHandleDestroyed(e);
        }

        protected override void OnClientSizeChanged(EventArgs e)
        {
            base.OnClientSizeChanged(e);

            if (_renderTarget == null)
                return;

            var size = RenderSize;
            _renderTarget.Resize(size);
            foreach (var renderer in _renderers)
                renderer.Resize(size);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (_renderTarget == null)
                CreateTarget();

            _renderTarget.BeginDraw();
            foreach (var renderer in _renderers)
                renderer.Render();

            var result = _renderTarget.EndDraw();
            if ((uint)result.Value == (uint)ErrorCode.D2DERR_RECREATE_TARGET)
            {
                ReleaseTarget();
                CreateTarget();
                Invalidate();
                return;
            }
            result.CheckError();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                ReleaseTarget();
                _writeFactory.Dispose();
                _factory.Dispose();
            }
        }

        void CreateTarget()
        {
            var size = RenderSize;
            _renderTarget = _factory.CreateHwndRenderTarget(
                D2D1RenderTargetProperties.Default,
                new D2D1HwndRenderTargetProperties(Handle, size));

            foreach (var renderer in _renderers)
            {
                renderer.Load(_renderTarget, _factory, _writeFactory);
                renderer.Resize(size);
            }
        }

        void ReleaseTarget()
        {
            if (_renderTarget == null)
                return;

            foreach (var renderer in _renderers)
                renderer.Unload();

            _renderTarget.Dispose();
            _renderTarget = null;
        }
    }
}
