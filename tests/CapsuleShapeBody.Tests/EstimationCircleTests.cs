/*
 * Tests the estimator with points sampled on known circles: the console entry point end to end,
 * the figure type for several radii and spans, the wrap of the point window, and a repeated point.
 * Points builds the samples, and Feed runs them through a new estimator.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;

namespace CapsuleShapeBody.Tests
{
    public class EstimationCircleTests
    {
        // count points on a circle, stepDegrees apart, starting at startDegrees.
        static (float X, float Y)[] Points(float cx, float cy, float r, double startDegrees, double stepDegrees, int count)
        {
            return Enumerable.Range(0, count).Select(i =>
            {
                // Converts degrees to radians, so start 0 and step 22.5 give 45 degrees, or pi/4,
                // at i = 2.
                double t = (startDegrees + i * stepDegrees) * Math.PI / 180;
                return ((float)(cx + r * Math.Cos(t)), (float)(cy + r * Math.Sin(t)));
            }).ToArray();
        }

        static TALVONIA_EstimationCircle Feed(int n, (float X, float Y)[] points)
        {
            var estimator = new TALVONIA_EstimationCircle();
            estimator.Initialize(n);
            foreach (var p in points)
            {
                estimator.Estimation(p.X, p.Y);
            }
            return estimator;
        }

        [Fact]
        public void StartPrintsCentreRadiusAndCircle()
        {
            // Sixteen steps of 22.5 degrees make a full turn, so 32 points go round twice with a
            // window of 16.
            var input = string.Join("\n", Points(200, 300, 100, 0, 360.0 / 16, 32)
                .Select(p => p.X.ToString(CultureInfo.InvariantCulture) + " " + p.Y.ToString(CultureInfo.InvariantCulture)));
            var output = new StringWriter();
            Console.SetIn(new StringReader(input));
            Console.SetOut(output);

            // Runs Main in the same process with args[0] = "16", reading and writing the console
            // streams redirected just above.
            typeof(Program).Assembly.EntryPoint.Invoke(null, new object[] { new[] { "16" } });

            var lines = output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(32, lines.Length);
            var last = lines[^1].Trim().Split(' ');
            Assert.Equal(200, float.Parse(last[0], CultureInfo.InvariantCulture), 0.5);
            Assert.Equal(300, float.Parse(last[1], CultureInfo.InvariantCulture), 0.5);
            Assert.Equal(100, float.Parse(last[2], CultureInfo.InvariantCulture), 0.5);
            // Field 7 is the figure type, given the order in which Program writes the fields.
            Assert.Equal("Circle", last[7]);
        }

        /// <summary>
        /// In the Line case, the points start at 230 degrees and step 1 degree for 40 points, so
        /// they end at 269.
        /// </summary>
        [Theory]
        [InlineData(200f, 300f, 10f, 720.0, 32, "Point")]
        [InlineData(200f, 300f, 0f, 360.0, 32, "Point")] // a pen held still
        [InlineData(200f, 300f, 100f, 90.0, 40, "Arc")]
        [InlineData(1200f, 1100f, 1000f, 40.0, 40, "Line")]
        public void FigureTypeFollowsRadiusAndBounds(float cx, float cy, float r, double spanDegrees, int count, string expected)
        {
            // Each figure runs up to 270 degrees, the top of the circle on screen (y grows downward).
            var estimator = Feed(16, Points(cx, cy, r, 270 - spanDegrees, spanDegrees / count, count));

            // The test compares by enum member name, so renaming a member breaks these cases.
            Assert.Equal(expected, estimator.Type.ToString());
        }

        [Fact]
        public void WindowWrapsAfterNPoints()
        {
            var estimator = Feed(8, Points(200, 300, 100, 0, 45, 7));
            Assert.False(estimator.Full);

            estimator.Estimation(200, 400);

            Assert.True(estimator.Full);
            // The eighth point fills the window and moves the pointer back to slot 0.
            Assert.Equal(0, estimator.Pointer);
        }

        [Fact]
        public void RepeatedPointKeepsCentre()
        {
            // Sixteen steps of 45 degrees go round twice, so each point equals the one eight
            // before it.
            var points = Points(200, 300, 100, 0, 45, 16);
            var estimator = Feed(8, points);

            // The read pointer is now half a window behind: at the 13th point.
            estimator.Estimation(points[12].X, points[12].Y);

            // Feeding a sample again must leave a finite radius and the centre within 0.5 of its
            // true place.
            Assert.True(float.IsFinite(estimator.Radius));
            Assert.Equal(200, estimator.X, 0.5);
            Assert.Equal(300, estimator.Y, 0.5);
        }
    }
}
