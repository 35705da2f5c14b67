namespace WelmeVex.Platform.Center
{
    /// <summary>
    /// Values 0, 1, 2 and 4 are used; 3 is skipped.
    /// </summary>
    public class HolidayType
    {
        /// <summary>
        /// 토/일요일
        /// </summary>
        public const int SaturdayAndSunday = 0;
        /// <summary>
        /// 매년 반복되는 날
        /// </summary>
        public const int EveryYear = 1;
        /// <summary>
        /// 특정일
        /// </summary>
        public const int SpecifiedDay = 2;
        /// <summary>
        /// 근무 조정 (대체 공휴일/임시 공휴일)
        /// </summary>
        public const int AlternativeWork = 4;
    }
}
