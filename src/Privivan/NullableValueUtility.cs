namespace Privivan
{
    /// <summary>
    /// Reads optional values: a value that is there is handed out, one that is not leaves the
    /// caller's default.
    /// </summary>
    public static class NullableValueUtility
    {
        /// <summary>
        /// Assigns the value when there is one and tells whether there was (the default of the type
        /// is assigned otherwise).
        /// </summary>
        public static bool AssignTo<T>(this T? objValue, out T objResult) where T : struct
        {
            objResult = objValue.GetValueOrDefault();
            return objValue.HasValue;
        }
    }
}
