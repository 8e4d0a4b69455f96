/*
 * Smooths a value, such as a camera coordinate, by feeding it through an NthOrderLowpass filter.
 * Callers set the latest input, call Clock once per frame, then Read the filtered output. The
 * coefficient is computed once from the cutoff and frame rate given here, so it assumes Clock runs
 * at that rate.
 */
namespace Tap.Utilities.Camera {

    /// <summary>
    /// A container for smoother camera movement
    /// </summary>
    public class SmoothValue {
        #region Private Fields

        // Double buffer
        private double fInputValue;

        // Other members
        private readonly NthOrderLowpass fFilter;

        private readonly double fFilterK;
        private readonly double fDiffLimit;

        #endregion Private Fields

        #region Public Constructors

        public SmoothValue(double iFrameRate, double iLpfFreq, uint iOrder, double iDiffLimit) {
            fFilter = new NthOrderLowpass(iOrder);
            fFilterK = NthOrderLowpass.CalcK(iLpfFreq, iFrameRate);
            fDiffLimit = iDiffLimit;
        }

        #endregion Public Constructors

        #region Public Methods

        public void SetInputValue(double iValue) {
            fInputValue = iValue;
        }

        public void Clock() {
            fFilter.ClockWithLimit(fInputValue, fFilterK, fDiffLimit);
        }

        public double Read() {
            return fFilter.Read();
        }

        #endregion Public Methods
    }
}
