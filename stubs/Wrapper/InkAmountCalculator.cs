// Stand-in for the native ink-amount calculator's wrapper (Wrapper.InkAmountCalculator), which is
// not to be had. It computes each colour's ink amount of a job from the small, medium and large
// dot counts and the print parameters it is given: the dots are checked against the dot positions
// of the printed image (resolution x image size) and weighted by the drop volume of each size.
using System;
using System.Collections.Generic;

namespace Wrapper
{
    /// <summary>
    /// Print mode, resolution [dpi] and image size [inch] of one job.
    /// </summary>
    public class PrintModeParams
    {
        public int PrintMode;
        public int ResolutionX;
        public int ResolutionY;
        public double ImageSizeX_inch;
        public double ImageSizeY_inch;

        public PrintModeParams(int printMode, int resolutionX, int resolutionY, double imageSizeX_inch, double imageSizeY_inch)
        {
            PrintMode = printMode;
            ResolutionX = resolutionX;
            ResolutionY = resolutionY;
            ImageSizeX_inch = imageSizeX_inch;
            ImageSizeY_inch = imageSizeY_inch;
        }

        public PrintModeParams(PrintModeParams other)
            : this(other.PrintMode, other.ResolutionX, other.ResolutionY, other.ImageSizeX_inch, other.ImageSizeY_inch)
        {
        }
    }

    /// <summary>
    /// Small, medium and large dot counts of one colour.
    /// </summary>
    public class InkDotData
    {
        public ulong SDot;
        public ulong MDot;
        public ulong LDot;

        public InkDotData(ulong sDot, ulong mDot, ulong lDot)
        {
            SDot = sDot;
            MDot = mDot;
            LDot = lDot;
        }
    }

    /// <summary>
    /// Dot counts per colour (key: ink ID) and the print parameters of one job.
    /// </summary>
    public class JobInkCalcParameter
    {
        public Dictionary<int, InkDotData> DotData;
        public PrintModeParams PrintParams;
    }

    public class InkAmountCalculator : IDisposable
    {
        public const int SUCCESS = 0;
        public const int ERROR_PARAM = -1;
        public const int ERROR_DOT_OVERFLOW = -2;

        // Drop volume of each dot size [pl]; the amounts are given in nl.
        private const double DROP_S_PL = 1.5;
        private const double DROP_M_PL = 4.0;
        private const double DROP_L_PL = 8.0;
        // Each dot position may receive one drop per pass; the finest modes use up to 16 passes.
        private const int MAX_PASSES = 16;

        private string _errMessage = "";

        public int Init()
        {
            _errMessage = "";
            return SUCCESS;
        }

        public string GetErrMessage()
        {
            return _errMessage;
        }

        public int CalcJobInk(List<JobInkCalcParameter> parameters, uint[] amounts)
        {
            if (parameters == null || amounts == null)
            {
                _errMessage = "No parameters.";
                return ERROR_PARAM;
            }
            var totals = new double[amounts.Length];
            foreach (var param in parameters)
            {
                var print = param.PrintParams;
                if (print == null || param.DotData == null || print.ResolutionX <= 0 || print.ResolutionY <= 0 || print.ImageSizeX_inch <= 0 || print.ImageSizeY_inch <= 0)
                {
                    _errMessage = "Invalid print parameters.";
                    return ERROR_PARAM;
                }
                double positions = print.ResolutionX * print.ImageSizeX_inch * print.ResolutionY * print.ImageSizeY_inch * MAX_PASSES;
                foreach (var dots in param.DotData)
                {
                    if (dots.Key < 0 || dots.Key >= amounts.Length)
                    {
                        _errMessage = "Invalid ink ID " + dots.Key + ".";
                        return ERROR_PARAM;
                    }
                    if ((double)dots.Value.SDot + dots.Value.MDot + dots.Value.LDot > positions)
                    {
                        _errMessage = "Dot count of ink " + dots.Key + " exceeds the image area.";
                        return ERROR_DOT_OVERFLOW;
                    }
                    totals[dots.Key] += (dots.Value.SDot * DROP_S_PL + dots.Value.MDot * DROP_M_PL + dots.Value.LDot * DROP_L_PL) / 1000.0;
                }
            }
            for (int i = 0; i < amounts.Length; i++)
            {
                amounts[i] = (uint)Math.Round(Math.Min(totals[i], uint.MaxValue));
            }
            _errMessage = "";
            return SUCCESS;
        }

        public void Dispose()
        {
        }
    }
}
