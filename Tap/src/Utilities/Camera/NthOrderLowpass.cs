using System;

namespace Tap.Utilities.Camera
{
    /// <summary>
    /// Nth order lowpass filter with tolerance for noise
    /// </summary>
    class NthOrderLowpass
    {
        readonly uint fOrder;
        readonly double[] fDelays;

        public static double CalcK(double iFreq, double iFrameRate)
        {
            return (iFreq / iFrameRate);
        }

        /// <summary>
        /// Construct the lowpass filter
        /// </summary>
        /// <param name="iOrder">Order</param>
        public NthOrderLowpass(uint iOrder)
        {
            fOrder = iOrder;
            fDelays = new double[iOrder];
        }

        /// <summary>
        /// Clock the lowpass filter for an iteration
        /// </summary>
        /// <param name="iSample">input</param>
        /// <param name="iK">precision (see CalcK())</param>
        public void Clock(double iSample, double iK)
        {
            LpfNthOrder(fOrder, iSample, iK, fDelays);
        }

        /// <summary>
        /// Clock the lowpass filter for an iteration
        /// </summary>
        /// <param name="iSample">input</param>
        /// <param name="iK">precision (see CalcK())</param>
        /// <param name="iDiffLimit">difference to the input within which the filter is reset to the input</param>
        public void ClockWithLimit(double iSample, double iK, double iDiffLimit)
        {
            LpfNthOrder(fOrder, iSample, iK, fDelays);

            if (Math.Abs(Read() - iSample) <= iDiffLimit)
            {
                Reset(iSample);
            }
        }

        /// <summary>
        /// Read out the lowpass filter output
        /// </summary>
        /// <returns>Read out</returns>
        public double Read()
        {
            return fDelays[fOrder - 1];
        }

        private void Reset(double iValue)
        {
            for (uint i = 0; i != fOrder; i++)
                fDelays[i] = iValue;
        }

        private uint GetFilterOrder()
        {
            return fOrder;
        }

        #region Static Filterfunctions

        static void LpfNthOrder(uint iOrder, double iSample, double iK, params double[] iDelays)
        {
            // precision
            double precision = (1 - iK);

            // calc new delayed value.
            double lpf = iSample;

            // calc first order lowpass filter with parameter K as the delay,
            // and parameter lpf as the input/output.

            for (uint i = 0; i != iOrder; i++)
            {
                lpf = iDelays[i] * precision + lpf * iK;
                iDelays[i] = lpf;
            }

        }
        #endregion
    }
}
