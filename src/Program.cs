/*
 * Reads one x y pair per input line, passes each to an estimator set up with the integer from the
 * first argument, and prints the estimator's circle data after every pair.
 */
using System;
using System.Globalization;

namespace CapsuleShapeBody
{
    static class Program
    {
        static void Main(string[] args)
        {
            CultureInfo inv = CultureInfo.InvariantCulture;
            TALVONIA_EstimationCircle estimator = new TALVONIA_EstimationCircle();
            estimator.Initialize(int.Parse(args[0], inv));

            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                // A null separator array splits on any run of whitespace, and tokens after the
                // second are ignored.
                string[] parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                estimator.Estimation(float.Parse(parts[0], inv), float.Parse(parts[1], inv));

                TALVONIA_EstimationCircle.TALVONIA_CircleData c = estimator.CircleData;
                // The field order is fixed: centre, radius, x bounds, y bounds, and then the
                // figure type as the eighth field.
                Console.Out.WriteLine(string.Join(" ",
                    c.X.ToString(inv), c.Y.ToString(inv), c.Radius.ToString(inv),
                    c.Xminimum.ToString(inv), c.Xmaximum.ToString(inv),
                    c.Yminimum.ToString(inv), c.Ymaximum.ToString(inv), c.FigureType));
            }
        }
    }
}
