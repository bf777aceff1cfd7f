/*
 * Checks the drawing library's building blocks: products and inverses of 3x2 matrices, the view's
 * world-to-pixel transform, the sweep renderer's pixel-to-world mapping, HRESULT checking, HSV
 * darkening and value-type equality. Points are pushed through matrices with Apply, so the tests
 * compare mapped points rather than matrix entries.
 */
using System;
using System.Runtime.InteropServices;
using ALBEMEX;
using RALLETO.Chart;
using RALLETO.Render;
using Xunit;

namespace RALLETO.Tests
{
    public class AlbemexTests
    {
        /// <summary>
        /// Treats (x, y) as the row vector (x, y, 1) times the matrix, with translation in M31 and
        /// M32, so in A * B the matrix A acts first.
        /// </summary>
        static Vector2f Apply(Matrix3x2 m, float x, float y)
        {
            return new Vector2f(x * m.M11 + y * m.M21 + m.M31, x * m.M12 + y * m.M22 + m.M32);
        }

        /// <summary>
        /// Three decimal places, since a 90 degree rotation in float leaves tiny residues where
        /// exact zeros are expected.
        /// </summary>
        static void AssertNear(Vector2f expected, Vector2f actual)
        {
            Assert.Equal(expected.X, actual.X, 3);
            Assert.Equal(expected.Y, actual.Y, 3);
        }

        [Fact]
        public void Product_applies_the_left_matrix_first_and_inverse_undoes_it()
        {
            var rotate = Matrix3x2.CreateTransform(Vector2f.Zero, Vector2f.Zero, 2, 90);
            var m = Matrix3x2.Translation(3, 4) * rotate;

            // (1, 0) moves to (4, 4), then turns a quarter and doubles to (-8, 8).
            AssertNear(new Vector2f(-8, 8), Apply(m, 1, 0));
            AssertNear(new Vector2f(1, 0), Apply(m.Inverse(), -8, 8));

            var identity = m * m.Inverse();
            AssertNear(new Vector2f(5, -7), Apply(identity, 5, -7));
            // Rows (1, 2) and (2, 4) give determinant 1*4 - 2*2 = 0, and Inverse then returns
            // Identity instead of throwing.
            Assert.Equal(Matrix3x2.Identity, new Matrix3x2(1, 2, 2, 4, 0, 0).Inverse());
        }

        [Fact]
        public void View_maps_its_center_to_the_middle_of_its_size()
        {
            var view = new View { Center = new Vector2f(10, 20), Size = new Vector2f(100, 50), Scale = 2 };
            // With scale 2, the center (10, 20) lands on the middle (50, 25) of size (100, 50),
            // and one world unit to the right moves two pixels, to 52.
            AssertNear(new Vector2f(50, 25), Apply(view.Transform, 10, 20));
            AssertNear(new Vector2f(52, 25), Apply(view.Transform, 11, 20));
            AssertNear(new Vector2f(11, 20), Apply(view.InverseTransform, 52, 25));

            // The chart's view: half a pixel up and left.
            var chart = new View { Size = new Vector2f(1000, 700) };
            chart.Center = chart.Size / 2 + new Vector2f(0.5f, 0.5f);
            // Center is (500.5, 350.5), so x maps to 100 - 500.5 + 500 = 99.5 and y to 200 - 350.5
            // + 350 = 199.5.
            AssertNear(new Vector2f(99.5f, 199.5f), Apply(chart.Transform, 100, 200));
        }

        [Fact]
        public void ViewToWorld_measures_from_the_middle_of_the_view()
        {
            var renderer = new SweepRenderer();
            // (600, 350) lies 100 pixels right of the middle (500, 350) of a 1000 by 700 view,
            // giving (100, 0).
            Assert.Equal(new Vector2f(100, 0), renderer.ViewToWorld(new Vector2f(600, 350), new Vector2u(1000, 700)));
        }

        [Fact]
        public void CheckError_throws_only_on_failure_codes_and_names_known_ones()
        {
            ((HRESULT)0).CheckError();
            ((HRESULT)1).CheckError();

            var known = Assert.Throws<COMException>(() => ((HRESULT)unchecked((int)0x8899000C)).CheckError());
            Assert.Contains("D2DERR_RECREATE_TARGET", known.Message);
            Assert.Equal(unchecked((int)0x8899000C), known.ErrorCode);

            // A code without a name appears in the message as upper-case hex.
            var unknown = Assert.Throws<COMException>(() => ((HRESULT)unchecked((int)0x80FF1234)).CheckError());
            Assert.Contains("0x80FF1234", unknown.Message);
        }

        [Fact]
        public void GetDarkenColor_keeps_hue_and_dims_value_by_a_fifth()
        {
            // Orange has HSV value 1, which becomes 0.8; the channels scale by the same factor,
            // giving (0.8, 0.4, 0) with the hue unchanged.
            var orange = RenderHelper.GetDarkenColor(new Color(1f, 0.5f, 0f));
            Assert.Equal(0.8f, orange.R, 4);
            Assert.Equal(0.4f, orange.G, 4);
            Assert.Equal(0f, orange.B, 4);

            var grey = RenderHelper.GetDarkenColor(new Color(0.5f, 0.5f, 0.5f));
            Assert.Equal(0.4f, grey.G, 4);
            // Black has value 0, and a fifth less of 0 is still 0.
            Assert.Equal(Color.Black, RenderHelper.GetDarkenColor(Color.Black));
            // Hue 360 is red again.
            Assert.Equal(Color.Red, new ColorHsv(360, 1, 1).ToRgb());
        }

        [Fact]
        public void Value_types_equal_a_boxed_copy_of_the_same_value()
        {
            var rect = new Rectangle2f(1, 2, 3, 4);
            Assert.True(rect.Equals((object)new Rectangle2f(1, 2, 3, 4)));
            // Equals(object) has to unbox and compare every field; a change in the last
            // constructor argument alone must make them differ.
            Assert.False(rect.Equals((object)new Rectangle2f(1, 2, 3, 5)));

            var ellipse = new ALBEMEX.Direct2D.D2D1Ellipse(new Vector2f(1, 2), 3);
            Assert.True(ellipse.Equals((object)new ALBEMEX.Direct2D.D2D1Ellipse(new Vector2f(1, 2), 3)));

            var stroke = new ALBEMEX.Direct2D.D2D1StrokeStyleProperties(0, 0, 0, 0, 10, 0, 0);
            Assert.True(stroke.Equals((object)new ALBEMEX.Direct2D.D2D1StrokeStyleProperties(0, 0, 0, 0, 10, 0, 0)));
        }
    }
}
