/*
 * Computes the integer average, maximum and minimum of an array of head temperatures; the average
 * counts only readings above MIN_TEMPERATURE.
 */
using System.Linq;

namespace Gateway.CommonLib
{
    public static class Calculate
    {
        /// <summary>
        /// 最小温度値
        /// </summary>
        public static readonly int MIN_TEMPERATURE = -280 ;
        
        /// <summary>
        /// ヘット温度の統計値計算
        /// </summary>
        public static void CalcTemperatureStatistics(int[] head8Temp, out int avr, out int max, out int min)
        {
            int num = 0;
            int iTotalTemp = 0;
            avr = 0;
            max = 0;
            min = 0;
            for(int i = 0 ; i < head8Temp.Length; i++)
            {
                if(head8Temp[i] > MIN_TEMPERATURE)
                {
                    num++;
                    iTotalTemp+=head8Temp[i];
                }
            }
            if(num > 0)
            {
                // Integer division truncates: {20, 25, -280} gives num 2, total 45 and avr 22,
                // while all readings at or below -280 leave avr at 0.
                avr = iTotalTemp / num;
            }
            // Max and Min scan every element, including those the average skipped, so min can be
            // -280; an empty array makes them throw InvalidOperationException.
            max = head8Temp.Max();
            min = head8Temp.Min();
        }


    }
}
