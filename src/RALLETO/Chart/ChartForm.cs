/*
 * Hosts a SweepRenderer in a window and turns mouse input into its view state: the wheel steps
 * ZoomFactor and points ZoomPos at the cursor, movement sets TrackPos, and leaving the window
 * clears it. Each of these changes, and each RenderRequest the renderer raises, invalidates the
 * form so the chart is drawn again.
 */
namespace RALLETO.Chart
{
    using ALBEMEX;
    using ALBEMEX.Direct2D;
    using ALBEMEX.DirectWrite;
    using System;
    using System.Windows.Forms;

    internal class ChartForm : RALLETO.Render.RenderForm
    {
        public ChartForm()
        {
            this.StartPosition = FormStartPosition.CenterScreen;
           
            // The 1000x700 client size is only the restored size, because the window opens
            // maximized.
            this.ClientSize = new System.Drawing.Size(1000, 700);
            this.WindowState = FormWindowState.Maximized;
        }

        SweepRenderer _renderer;
        public SweepRenderer Renderer
        {
            get
            {
                return _renderer;
            }
            set
            {
                // The old renderer is detached from RenderRequest and passed to RemoveRenderer
                // before the new one is attached, so a replaced renderer no longer causes
                // repaints.
                if (_renderer != value)
                {
                    if (_renderer != null)
                    {
                        _renderer.RenderRequest -= new EventHandler(Renderer_OnRenderRequest);
                        RemoveRenderer(_renderer);
                    }

                    _renderer = value;

                    if (_renderer != null)
                    {
                        AddRenderer(value);
                        _renderer.RenderRequest += new EventHandler(Renderer_OnRenderRequest);
                    }
                }

                Invalidate();
            }
        }

        private void Renderer_OnRenderRequest(object sender, EventArgs e)
        {
            Invalidate();
        }

        public Vector2f GetMousePos()
        {
            // MousePosition is in screen coordinates. PointToClient makes it relative to the
            // client area, which is the space the renderer lays out its plot in.
            var mousePos = this.PointToClient(MousePosition);
            return new Vector2f(mousePos.X, mousePos.Y);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);

            if (_renderer == null)
            {
                return;
            }

            // Wheel forward lowers ZoomFactor by 0.2 and wheel back raises it, within 8..20; from
            // the default of 10 that is ten steps each way. Rounding to two places stops repeated
            // float steps from drifting off the 0.2 grid.
            var zoomFactor = _renderer.ZoomFactor;

            //vertical is the y delta
            if (e.Delta > 0)
            {
                //only goes 8x deep
                zoomFactor = zoomFactor <= 8 ? 8 : zoomFactor - 0.2f;
                zoomFactor = (float)Math.Round(zoomFactor, 2, MidpointRounding.AwayFromZero);
            }
            else
            {
                //only goes 20x shallow
                zoomFactor = zoomFactor >= 20 ? 20 : zoomFactor + 0.2f;
                zoomFactor = (float)Math.Round(zoomFactor, 2, MidpointRounding.AwayFromZero);
            }

            _renderer.ZoomFactor = zoomFactor;
            // ZoomPos is the world point under the cursor. The renderer's Update eases its camera
            // centre toward it.
            _renderer.ZoomPos = _renderer.ViewToWorld(GetMousePos(), this.RenderSize);
            this.Invalidate();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (_renderer == null)
            {
                return;
            }

            _renderer.TrackPos = GetMousePos();
            this.Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            if (_renderer == null)
            {
                return;
            }

            // With TrackPos null the renderer skips the crosshair, the readout and the marker.
            _renderer.TrackPos = null;
            this.Invalidate();
        }
    }
}
