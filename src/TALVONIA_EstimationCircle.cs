/*
 * Fits a circle to the latest n points of a stroke held in a ring buffer, then classifies the
 * stroke as a point, circle, arc or line. Initialize sizes the buffers. Each Estimation call
 * stores one point, pairs it with the point half a buffer away, and caches that pair's
 * perpendicular-bisector terms. It then reruns PreEstimation, five CircleEstimation sweeps,
 * CalculateRadius and CheckFigureType over the whole buffer, and the read-only properties expose
 * the results.
 */
using System;
using Microsoft.DirectX;



using System.Drawing;
namespace CapsuleShapeBody
{
    class TALVONIA_EstimationCircle
    {
        /// <summary>
        /// 外接して（欠損線を補うように）円弧を描いて，最小二乗法で円の中心や半径などを求める．
        /// </summary>
        private int nSample;
        private int wPtr;
        public float[] Px;
        public float[] Py;
        private float nSample1;
        /// <summary>
        /// Partner index, always nSample/2 slots ahead of wPtr modulo nSample, which is the slot
        /// written nSample - nSample/2 calls earlier.
        /// </summary>
        private int rPtr;
        /// <summary>
        /// Per-sample bisector line a·X + b·Y + c = 0 of a point and its partner; any center on it
        /// is equidistant from both.
        /// </summary>
        private float[] wa;
        private float[] wb;
        private float[] wc;
        private float[] wKa;  //  wKa = (wa * Wk);
        private float[] wKb;   //  wKb = (wb * Wk);
        private float[] wKab1;    //  wKab1 = (Wk * pow(2 * (XP - X1), 2));
        private float[] wKab2;    //  wKab2 = (Wk * pow(2 * (YP - Y1), 2));
        /// <summary>
        /// Holds the sum of wKab1 and then its reciprocal, which scales the X step in
        /// CircleEstimation.
        /// </summary>
        private float Ka;     // Ka = (1.0 / Ka);
        private float Kb;    // Kb = (1.0 / Kb);

        private float eXc;
        private float eYc;
        private float er;

        private bool FIFOfull;
        private float Xmin;
        private float Xmax;
        private float Ymin;
        private float Ymax;

        public enum TALVONIA_FigureType { Unknown, Point, Circle, Arc, Line };
        private TALVONIA_FigureType FigureType;

        public struct TALVONIA_CircleData
        {
            public float X;
            public float Y;
            public float Radius;
            public float Xminimum;
            public float Xmaximum;
            public float Yminimum;
            public float Ymaximum;
            public TALVONIA_FigureType FigureType;

        }
        private TALVONIA_CircleData Circle1;


        public int Length
        {
            get { return nSample; }
        }

        public int Pointer
        {
            get { return wPtr; }
        }

        public bool Full
        {
            get { return FIFOfull; }
        }

        public float X
        {
            get { return eXc; }
        }

        public float Y
        {
            get { return eYc; }
        }

        public float Radius
        {
            get { return er; }
        }

        public float Xminimum
        {
            get { return Xmin; }
        }

        public float Xmaximum
        {
            get { return Xmax; }
        }

        public float Yminimum
        {
            get { return Ymin; }
        }

        public float Ymaximum
        {
            get { return Ymax; }
        }
        public TALVONIA_FigureType Type
        {
            get { return FigureType; }
        }

        public TALVONIA_CircleData CircleData
        {
            get
            {
                Circle1.X = eXc;
                Circle1.Y = eYc;
                Circle1.Radius = er;
                Circle1.Xminimum = Xmin;
                Circle1.Xmaximum = Xmax;
                Circle1.Yminimum = Ymin;
                Circle1.Ymaximum = Ymax;
                Circle1.FigureType = FigureType;

                return Circle1;
            }
        }

        /// <summary>
        /// Must run before Estimation with n of at least 1, since the arrays are created here;
        /// calling it again discards every stored point.
        /// </summary>
        public void Initialize(int n)
        {
            this.nSample = n;
            nSample1 = 1.0f / n;

            wPtr = 0;
            // With n = 1 both indices are 0, so each point pairs with itself and contributes
            // nothing to the fit.
            rPtr = n / 2;

            Px = new float[nSample];
            Py = new float[nSample];
            wa = new float[nSample];
            wb = new float[nSample];
            wc = new float[nSample];
            wKa = new float[nSample];
            wKb = new float[nSample];
            wKab1 = new float[nSample];
            wKab2 = new float[nSample];
            eXc = 0.0f;
            eYc = 0.0f;
            er = 0.0f;
            FIFOfull = false;
        }

        public void Estimation(float x1, float y1)
        {


            Px[wPtr] = x1;
            Py[wPtr] = y1;
            // Before the buffer fills, this slot may still hold 0, pairing the new point with the
            // origin.
            float x0 = Px[rPtr];
            float y0 = Py[rPtr];
            float a;
            wa[wPtr] = a = (2 * (x0 - x1));
            float b;
            wb[wPtr] = b = (2 * (y0 - y1));
            // Example: new point (10,0) with partner (0,0) gives a = -20, b = 0, c = 100, the line
            // -20X + 100 = 0, so X = 5.
            wc[wPtr] = x1 * x1 + y1 * y1 - x0 * x0 - y0 * y0;
            float c = (a * a);
            float d = (b * b);
            float e;
            // Identical points give a = b = 0, so every cached weight below is 0 and the sample
            // drops out; 9999 only avoids dividing by zero.
            if ((c + d) == 0)
            {
                e = 9999.0f;
            }
            else
            {
                e = 1.0f / (c + d);
            }   
            // Dividing by a² + b² makes each squared residual a squared distance from the center
            // to the bisector, so long chords do not outweigh short ones.
            wKab1[wPtr] = c * e;
            wKab2[wPtr] = d * e;
            wKa[wPtr] = a * e;
            wKb[wPtr] = b * e;

            wPtr++;
            if (wPtr == nSample)
            {
                wPtr = 0;
                FIFOfull = true;
            }
            rPtr++;
            if (rPtr == nSample)
            {
                rPtr = 0;
            }

            // Each step reads what the previous one wrote, and every sum is recomputed over the
            // whole buffer on each call.
            PreEstimation();
            CircleEstimation();
            CircleEstimation();
            CircleEstimation();
            CircleEstimation();
            CircleEstimation();
            CalculateRadius();
            CheckFigureType();

        }

        /// <summary>
        /// Starts the fit at the mean of the stored points and records their bounding box; before
        /// Full is true, unwritten slots hold 0 and count as points at the origin.
        /// </summary>
        private void PreEstimation()
        {
            int i;
            float sx = 0.0f;
            float sy = 0.0f;
            Ka = 0.0f;
            Kb = 0.0f;
            Xmin = 10000000.0f;
            Xmax = -1.0f;
            Ymin = 10000000.0f;
            Ymax = -1.0f;
            for (i = 0; i < nSample; i++)
            {
                float ox = Px[i];
                float oy = Py[i];
                sx = sx + ox;
                sy = sy + oy;
                if (Xmin > ox)
                    Xmin = ox;
                if (Xmax < ox)
                    Xmax = ox;
                if (Ymin > oy)
                    Ymin = oy;
                if (Ymax < oy)
                    Ymax = oy;
                Ka = Ka + (wKab1[i]);
                Kb = Kb + (wKab2[i]);
            }
            // Ka or Kb is zero when every bisector is parallel to one axis (a pen held still, or points
            // on one horizontal or vertical line); the residual sum is then zero too, so 9999 stands in
            // for the reciprocal as in Estimation and that coordinate stays at the mean.
            Ka = (Ka == 0) ? 9999.0f : 1.0f / Ka;
            Kb = (Kb == 0) ? 9999.0f : 1.0f / Kb;
            eXc = sx * nSample1;
            eYc = sy * nSample1;
        }

        /// <summary>
        /// One coordinate-descent sweep: the summed squared distance is quadratic in each
        /// coordinate, so subtracting Ka times the weighted residual sum is the exact minimum along
        /// X with Y fixed. The Y step then recomputes residuals using the new X.
        /// </summary>
        private void CircleEstimation()
        {
            int i;
            float sa = 0.0f;
            for (i = 0; i < nSample; i++)
            {
                float tx = (wa[i] * eXc + wb[i] * eYc + wc[i]);
                sa = sa + wKa[i] * tx;

            }

            eXc = eXc - (Ka * sa);

            float sb = 0.0f;
            for (i = 0; i < nSample; i++)
            {

                float tx = (wa[i] * eXc + wb[i] * eYc + wc[i]);

                sb = sb + (wKb[i] * tx);
            }

            eYc = eYc - (Kb * sb);

        }

        /// <summary>
        /// The radius is the mean distance from the fitted center to all nSample stored points, not
        /// a fitted value.
        /// </summary>
        private void CalculateRadius()
        {
            er = 0;
            {
                float a, b;
                for (int i = 0; i < nSample; i++)
                {
                    a = Px[i] - eXc;
                    b = Py[i] - eYc;
                    er = er + (float)Math.Sqrt(a * a + b * b);
                }
            }
            er *= nSample1;
        }


        /// <summary>
        /// Order matters: er &lt; 30 gives Point even for a closed loop; otherwise a center
        /// strictly inside the bounding box gives Circle, a center outside with radius over 150
        /// gives Line, and the rest is Arc.
        /// </summary>
        private void CheckFigureType()
        {
            FigureType = TALVONIA_FigureType.Unknown;
            if (er < 30)
            {
                FigureType = TALVONIA_FigureType.Point;
            }
            else if ((eXc > Xmin && eXc < Xmax) && (eYc > Ymin && eYc < Ymax))
            {
                FigureType = TALVONIA_FigureType.Circle;
            }
            else if (er > 150)
            {
                FigureType = TALVONIA_FigureType.Line;
            }
            else
            {
                FigureType = TALVONIA_FigureType.Arc;
            }
        }

    }
}
