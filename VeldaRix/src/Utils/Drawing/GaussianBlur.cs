using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace VeldaRix.Utils.Drawing
{
    /// <summary>
    /// Blurs a picture with a Gaussian kernel, applied as a horizontal and then a vertical pass.
    /// </summary>
    class GaussianBlur
    {
        private readonly Bitmap Image;

        public GaussianBlur(Bitmap image)
        {
            Image = image;
        }

        /// <summary>
        /// Returns a new blurred picture; the kernel spans the radius on each side of a pixel.
        /// </summary>
        public Bitmap Process(int radius)
        {
            int width = Image.Width, height = Image.Height;
            int[] pixels = new int[width * height];
            var rect = new Rectangle(0, 0, width, height);

            using (Bitmap source = Image.Clone(rect, PixelFormat.Format32bppArgb))
            {
                BitmapData sourceData = source.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                Marshal.Copy(sourceData.Scan0, pixels, 0, pixels.Length);
                source.UnlockBits(sourceData);
            }

            double[] kernel = GetKernel(Math.Max(radius, 1));
            pixels = Pass(Pass(pixels, width, height, kernel, 1, width), width, height, kernel, width, 1);

            var result = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            BitmapData resultData = result.LockBits(rect, ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            Marshal.Copy(pixels, 0, resultData.Scan0, pixels.Length);
            result.UnlockBits(resultData);
            return result;
        }

        /// <summary>
        /// Normalised weights for the offsets -radius..radius, with the standard deviation a third
        /// of the radius.
        /// </summary>
        private static double[] GetKernel(int radius)
        {
            double sigma = radius / 3d, sum = 0;
            double[] kernel = new double[radius * 2 + 1];
            for (int i = -radius; i <= radius; i++)
            {
                kernel[i + radius] = Math.Exp(-(i * i) / (2 * sigma * sigma));
                sum += kernel[i + radius];
            }
            for (int i = 0; i < kernel.Length; i++)
                kernel[i] /= sum;
            return kernel;
        }

        /// <summary>
        /// One pass along lines: step is the distance between neighbours on a line (1 for rows,
        /// width for columns) and lineStep the distance between lines. Edge pixels are repeated.
        /// </summary>
        private static int[] Pass(int[] pixels, int width, int height, double[] kernel, int step, int lineStep)
        {
            int radius = kernel.Length / 2;
            int lineLength = step == 1 ? width : height;
            int lines = step == 1 ? height : width;
            int[] result = new int[pixels.Length];

            for (int line = 0; line < lines; line++)
            {
                for (int i = 0; i < lineLength; i++)
                {
                    double a = 0, r = 0, g = 0, b = 0;
                    for (int k = -radius; k <= radius; k++)
                    {
                        int j = Math.Min(Math.Max(i + k, 0), lineLength - 1);
                        int pixel = pixels[line * lineStep + j * step];
                        double weight = kernel[k + radius];
                        a += ((pixel >> 24) & 0xFF) * weight;
                        r += ((pixel >> 16) & 0xFF) * weight;
                        g += ((pixel >> 8) & 0xFF) * weight;
                        b += (pixel & 0xFF) * weight;
                    }
                    result[line * lineStep + i * step] = ((int)a << 24) | ((int)r << 16) | ((int)g << 8) | (int)b;
                }
            }
            return result;
        }
    }
}
