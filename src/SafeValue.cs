namespace SyteVia.API.Common
{
    using System;
    
    /// <summary>Conversion of value to specific types without throwing exceptions.</summary>
    public static class SafeValue
    {
        #region Default(null) value constants

        /// <summary>Default value of boolean type when the value is null.</summary>
        public const bool DefaultBool = false;

        /// <summary>Default value of short type when the value is null.</summary>
        public const short DefaultShort = -1;

        /// <summary>Default value of integer when the value is null.</summary>
        public const int DefaultInteger = -1;

        /// <summary>Default value of long when the value is null.</summary>
        public const long DefaultLong = -1;

        /// <summary>Default value of Decimal when the value is null.</summary>
        public const decimal DefaultDecimal = -1;

        /// <summary>Default value of float when the value is null.</summary>
        public const float DefaultFloat = -1;

        /// <summary>Default value of double when the value is null.</summary>
        public const double DefaultDouble = -1;

        /// <summary>Default value of DateTime when the value is null.</summary>
        public static readonly DateTime DefaultDateTime = System.DateTime.MinValue;

        /// <summary>Default value of TimeSpan when the value is null.</summary>
        public static readonly TimeSpan DefaultTimeSpan = System.TimeSpan.MinValue;

        /// <summary>Default value of String when the value is null.</summary>
        public static readonly string DefaultString = string.Empty;

        /// <summary>Default value of guid when the value is null.</summary>
        public static readonly Guid DefaultGuid = System.Guid.Empty;

        /// <summary>Default value of Uri when the value is null.</summary>
        public static readonly Uri DefaultUri = null;

        /// <summary>Default value of Version when the value is null.</summary>
        public static readonly Version DefaultVersion = null;

        #endregion

        #region General parsing methods

        /// <summary>Validate a value whether the value is null.</summary>
        /// <param name="value">Value to check</param>
        /// <returns>Returns a value indicating whether the value is null</returns>
        public static bool IsNull(object value)
        {
            // null.
            if (null == value)
            {
                return true;
            }
            // DBNull.Value.
            if (value == DBNull.Value)
            {
                return true;
            }
            return false;
        }

        #region Bool

        /// <summary>Safely converts the specified value to a System.Boolean, returning false for null values.</summary>
        /// <param name="value">Value</param>
        /// <returns>Returns the System.Boolean value of the input value, or default value if the value is null.</returns>
        public static bool Bool(object value)
        {
            return Bool(value, DefaultBool);
        }

        /// <summary>Safely converts the specified value to a System.Boolean.</summary>
        /// <param name="value">Value</param>
        /// <param name="defaultValue">Value to be returned if the input value is null</param>
        /// <returns>Returns the System.Boolean value of the input value, or default value if the value is null.</returns>
        public static bool Bool(object value, bool defaultValue)
        {
            bool? tempValue = NullableBool(value, null);
            return tempValue ?? defaultValue;
        }

        /// <summary>NUllable Safely converts the specified value to a System.Boolean, returning defaultValue if value is null or failed to convert.</summary>
        /// <param name="value">Value</param>
        /// <returns>Returns the System.Boolean value of the input value, or default value if the value is null.</returns>
        public static bool? NullableBool(object value)
        {
            return NullableBool(value, null);
        }

        /// <summary>Nullable Safely converts the specified value to a System.Boolean.</summary>
        /// <param name="value">Value</param>
        /// <param name="defaultValue">Value to be returned if the input value is null</param>
        /// <returns>Returns the System.Boolean value of the input value, or default value if the value is null.</returns>
        public static bool? NullableBool(object value, bool? defaultValue)
        {
            if (IsNull(value))
            {
                return defaultValue;
            }

            // Translate string to bool (Available Boolean values, case insensitive:"True","False","Yes","No","Ok","Cancel" and integers, where 0 is false and any other number is true).
            if (value is string)
            {
                // Temp value.
                string tempValue = ((string)value).Trim();

                // Try convert the value to boolean.
                try
                {
                    return bool.Parse(tempValue);
                }
                catch (Exception)
                {
                    // null or empty.
                    if (string.IsNullOrEmpty(tempValue))
                    {
                        return defaultValue;
                    }

                    // Yes.
                    if (string.Compare(tempValue, "YES", true) == 0)
                    {
                        return true;
                    }

                    // No.
                    if (string.Compare(tempValue, "NO", true) == 0)
                    {
                        return false;
                    }

                    // Ok.
                    if (string.Compare(tempValue, "OK", true) == 0)
                    {
                        return true;
                    }

                    // Cancel.
                    if (string.Compare(tempValue, "CANCEL", true) == 0)
                    {
                        return false;
                    }

                    // 1 --> True, 0- False (Include value >1 or < 1(Less than 0)(Negative)).
                    int? convertInteger = NullableInteger(tempValue);
                    if (convertInteger.HasValue)
                    {
                        return convertInteger.Value != 0;
                    }

                    // Invalid value.
                    return defaultValue;
                }
            }

            // Try convert the value to boolean.
            try
            {
                return Convert.ToBoolean(value);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        #endregion

        #region System.DateTime

        /// <summary>Safely convert a value to DateTime. If the value is null or cannot convert, return DateTime.MinValue.</summary>
        /// <param name="value">Value</param>
        /// <returns>Return DateTime value. If the value is null or cannot convert, return DateTime.MinValue.</returns>
        public static DateTime DateTime(object value)
        {
            return DateTime(value, DefaultDateTime);
        }

        /// <summary>Safely convert a value to DateTime.</summary>
        /// <param name="value">Value</param>
        /// <param name="defaultValue">Default value. If the value is null or cannot convert to DateTime, return the defaultValue.</param>
        /// <returns>Return DateTime value. If the value is null or cannot convert to DateTime, return defaultValue.</returns>
        public static DateTime DateTime(object value, DateTime defaultValue)
        {
            DateTime? tempValue = NullableDateTime(value);
            return tempValue ?? defaultValue;
        }

        /// <summary>Nullable Safely convert a value to DateTime. If the value is null or cannot convert, return DateTime.MinValue.</summary>
        /// <param name="value">Value</param>
        /// <returns>Return DateTime value. If the value is null or cannot convert, return DateTime.MinValue.</returns>
        public static DateTime? NullableDateTime(object value)
        {
            return NullableDateTime(value, null);
        }

        /// <summary>Nullable Safely convert a value to DateTime.</summary>
        /// <param name="value">Value</param>
        /// <param name="defaultValue">Default value. If the value is null or cannot convert to DateTime, return the defaultValue.</param>
        /// <returns>Return DateTime value. If the value is null or cannot convert to DateTime, return defaultValue.</returns>
        public static DateTime? NullableDateTime(object value, DateTime? defaultValue)
        {
            if (IsNull(value))
            {
                return defaultValue;
            }

            // Try convert the value to DateTime.
            try
            {
                return Convert.ToDateTime(value);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        /// <summary>Identify a DateTime value whether is null or empty.</summary>
        /// <param name="value">DateTime value</param>
        /// <returns>Return whether the DateTime value is empty.</returns>
        public static bool DateTimeIsNullOrEmpty(DateTime value)
        {
            return value == System.DateTime.MinValue || value == System.DateTime.MaxValue;
        }

        #endregion

        #region System.TimeSpan

        /// <summary>Safely convert a value to TimeSpan. If the value is null or cannot convert, return TimeSpan.MinValue.</summary>
        /// <param name="value">Value</param>
        /// <returns>Return TimeSpan value. If the value is null or cannot convert to TimeSpan, return TimeSpan.MinValue.</returns>
        public static TimeSpan TimeSpan(object value)
        {
            return TimeSpan(value, DefaultTimeSpan);
        }

        /// <summary>Safely convert a value to TimeSpan.</summary>
        /// <param name="value">Value</param>
        /// <param name="defaultValue">Default value. If the value is null or cannot convert to TimeSpan, return the defaultValue.</param>
        /// <returns>Return TimeSpan value. If the value is null or cannot convert to TimeSpan, return defaultValue.</returns>
        public static TimeSpan TimeSpan(object value, TimeSpan defaultValue)
        {
            TimeSpan? tempValue = NullableTimeSpan(value);
            return tempValue ?? defaultValue;
        }

        /// <summary>Nullable Safely convert a value to TimeSpan. If the value is null or cannot convert, return TimeSpan.MinValue.</summary>
        /// <param name="value">Value</param>
        /// <returns>Return TimeSpan value. If the value is null or cannot convert to TimeSpan, return TimeSpan.MinValue.</returns>
        public static TimeSpan? NullableTimeSpan(object value)
        {
            return NullableTimeSpan(value, null);
        }

        /// <summary>Nullable Safely convert a value to TimeSpan.</summary>
        /// <param name="value">Value</param>
        /// <param name="defaultValue">Default value. If the value is null or cannot convert to TimeSpan, return the defaultValue.</param>
        /// <returns>Return TimeSpan value. If the value is null or cannot convert to TimeSpan, return defaultValue.</returns>
        public static TimeSpan? NullableTimeSpan(object value, TimeSpan? defaultValue)
        {
            if (IsNull(value))
            {
                return defaultValue;
            }

            // Convert string value to time span.(ignore implicit convert exception)
            if (value is string)
            {
                // Try convert the value to TimeSpan.
                try
                {
                    return System.TimeSpan.Parse((string)value);
                }
                catch (Exception)
                {
                    return defaultValue;
                }
            }

            // Convert TimeSpan value to TimeSpan??.
            if (value is TimeSpan)
            {
                return (TimeSpan)value;
            }

            // Invalid value.
            return defaultValue;
        }

        /// <summary>Identify a TimeSpan value whether is null or empty.</summary>
        /// <param name="value">TimeSpan value</param>
        /// <returns>Return whether the TimeSpan value is empty.</returns>
        public static bool TimeSpanIsNullOrEmpty(TimeSpan value)
        {
            return value == System.TimeSpan.Zero || value == System.TimeSpan.MinValue || value == System.TimeSpan.MaxValue;
        }

        #endregion

        #region String

        /// <summary>Safely convert a value to String. If the value is null, return string.Empty.</summary>
        /// <param name="value">Value</param>
        /// <returns>Return String value. If the value is null or empty, return string.Empty.</returns>
        public static string String(object value)
        {
            return String(value, DefaultString);
        }

        /// <summary>Safely convert a value to String.</summary>
        /// <param name="value">Value</param>
        /// <param name="defaultValue">Default value. If the value is null or cannot convert to String, return the defaultValue.</param>
        /// <returns>Return String value. If the value is null or cannot convert to String, return defaultValue.</returns>
        public static string String(object value, string defaultValue)
        {
            // Temp value.
            string tempValue = NullableString(value);
            return tempValue ?? defaultValue ?? string.Empty;
        }

        /// <summary>Nullable Safely convert a value to String. If the value is null, return null.</summary>
        /// <param name="value">Value</param>
        /// <returns>Return String value. If the value is null, return default value.</returns>
        public static string NullableString(object value)
        {
            return NullableString(value, null);
        }

        /// <summary>Nullable Safely convert a value to String.</summary>
        /// <param name="value">Value</param>
        /// <param name="defaultValue">Default value. If the value is null, return the defaultValue.</param>
        /// <returns>Return String value. If the value is null, return defaultValue.</returns>
        public static string NullableString(object value, string defaultValue)
        {
            if (IsNull(value))
            {
                return defaultValue;
            }

            // Try convert the value to String.
            try
            {
                string tempValue = Convert.ToString(value);
                return string.IsNullOrEmpty(tempValue) ? defaultValue : tempValue;
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        #endregion

        #region System.Int16

        /// <summary>Safely convert a value to System.Int16. If the value is null or cannot convert, return -1.</summary>
        /// <param name="value">Value</param>
        /// <returns>Return System.Int16 value. If the value is null or cannot convert to System.Int16, return -1.</returns>
        public static short Short(object value)
        {
            return Short(value, DefaultShort);
        }

        /// <summary>Safely convert a value to System.Int16.</summary>
        /// <param name="value">Value</param>
        /// <param name="defaultValue">Default value. If the value is null or cannot convert to System.Int16, return the defaultValue.</param>
        /// <returns>Return System.Int16 value. If the value is null or cannot convert to System.Int16, return defaultValue.</returns>
        public static short Short(object value, short defaultValue)
        {
            short? tempValue = NullableShort(value);
            return tempValue ?? defaultValue;
        }

        /// <summary>Nullable Safely convert a value to System.Int16. If the value is null or cannot convert, return null.</summary>
        /// <param name="value">Value</param>
        /// <returns>Return System.Int16 value. If the value is null or cannot convert to System.Int16, return null.</returns>
        public static short? NullableShort(object value)
        {
            return NullableShort(value, null);
        }

        /// <summary>Nullable Safely convert a value to System.Int16.</summary>
        /// <param name="value">Value</param>
        /// <param name="defaultValue">Default value. If the value is null or cannot convert to System.Int16, return the defaultValue.</param>
        /// <returns>Return System.Int16 value. If the value is null or cannot convert to System.Int16, return defaultValue.</returns>
        public static short? NullableShort(object value, short? defaultValue)
        {
            if (IsNull(value))
            {
                return defaultValue;
            }

            // Try convert the value to System.Int16.
            try
            {
                return Convert.ToInt16(value);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        #endregion

        #region Integer

        /// <summary>Safely convert a value to Integer. If the value is null or cannot convert, return -1.</summary>
        /// <param name="value">Value</param>
        /// <returns>Return int value. If the value is null or cannot convert to Integer, return -1.</returns>
        public static int Integer(object value)
        {
            return Integer(value, DefaultInteger);
        }

        /// <summary>Safely convert a value to Integer.</summary>
        /// <param name="value">Value</param>
        /// <param name="defaultValue">Default value. If the value is null or cannot convert to Integer, return the defaultValue.</param>
        /// <returns>Return int value. If the value is null or cannot convert to Integer, return defaultValue.</returns>
        public static int Integer(object value, int defaultValue)
        {
            int? tempValue = NullableInteger(value);
            return tempValue ?? defaultValue;
        }

        /// <summary>Nullable Safely convert a value to Integer. If the value is null or cannot convert, return null.</summary>
        /// <param name="value">Value</param>
        /// <returns>Return int value. If the value is null or cannot convert to Integer, return null.</returns>
        public static int? NullableInteger(object value)
        {
            return NullableInteger(value, null);
        }

        /// <summary>Nullable Safely convert a value to Integer.</summary>
        /// <param name="value">Value</param>
        /// <param name="defaultValue">Default value. If the value is null or cannot convert to Integer, return the defaultValue.</param>
        /// <returns>Return int value. If the value is null or cannot convert to Integer, return defaultValue.</returns>
        public static int? NullableInteger(object value, int? defaultValue)
        {
            if (IsNull(value))
            {
                return defaultValue;
            }

            // Try convert the value to Integer.
            try
            {
                return Convert.ToInt32(value);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        #endregion

        #region System.Int64

        /// <summary>Safely convert a value to long(System.Int64). If the value is null or cannot convert, return -1.</summary>
        /// <param name="value">Value</param>
        /// <returns>Return long value. If the value is null or cannot convert to long, return -1.</returns>
        public static long Long(object value)
        {
            return Long(value, DefaultLong);
        }

        /// <summary>Safely convert a value to long(System.Int64).</summary>
        /// <param name="value">Value</param>
        /// <param name="defaultValue">Default value. If the value is null or cannot convert to long, return the defaultValue.</param>
        /// <returns>Return long value. If the value is null or cannot convert to long, return defaultValue.</returns>
        public static long Long(object value, long defaultValue)
        {
            long? tempValue = NullableLong(value);
            return tempValue ?? defaultValue;
        }

        /// <summary>Nullable Safely convert a value to long(System.Int64). If the value is null or cannot convert, return null.</summary>
        /// <param name="value">Value</param>
        /// <returns>Return long value. If the value is null or cannot convert to long, return null.</returns>
        public static long? NullableLong(object value)
        {
            return NullableLong(value, null);
        }

        /// <summary>Nullable Safely convert a value to long(System.Int64).</summary>
        /// <param name="value">Value</param>
        /// <param name="defaultValue">Default value. If the value is null or cannot convert to long, return the defaultValue.</param>
        /// <returns>Return long value. If the value is null or cannot convert to long, return defaultValue.</returns>
        public static long? NullableLong(object value, long? defaultValue)
        {
            if (IsNull(value))
            {
                return defaultValue;
            }
            
            // Try convert the value to long.
            try
            {
                return Convert.ToInt64(value);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        #endregion

        #region Decimal

        /// <summary>Safely convert a value to Decimal. If the value is null or cannot convert, return -1.</summary>
        /// <param name="value">Value</param>
        /// <returns>Return Decimal value. If the value is null or cannot convert, return -1.</returns>
        public static decimal Decimal(object value)
        {
            return Decimal(value, DefaultDecimal);
        }

        /// <summary>Safely convert a value to Decimal.</summary>
        /// <param name="value">Value</param>
        /// <param name="defaultValue">Default value. If the value is null or cannot convert to Decimal, return the defaultValue.</param>
        /// <returns>Return Decimal value. If the value is null or cannot convert to Decimal, return defaultValue.</returns>
        public static decimal Decimal(object value, decimal defaultValue)
        {
            decimal? tempValue = NullableDecimal(value);
            return tempValue ?? defaultValue;
        }

        /// <summary>Nullable Safely convert a value to Decimal. If the value is null or cannot convert, return null.</summary>
        /// <param name="value">Value</param>
        /// <returns>Return Decimal value. If the value is null or cannot convert to Decimal, return null.</returns>
        public static decimal? NullableDecimal(object value)
        {
            return NullableDecimal(value, null);
        }

        /// <summary>Safely convert a value to Decimal.</summary>
        /// <param name="value">Value</param>
        /// <param name="defaultValue">Default value. If the value is null or cannot convert to Decimal, return the defaultValue.</param>
        /// <returns>Return Decimal value. If the value is null or cannot convert to Decimal, return defaultValue.</returns>
        public static decimal? NullableDecimal(object value, decimal? defaultValue)
        {
            if (IsNull(value))
            {
                return defaultValue;
            }

            // Try convert the value to Decimal.
            try
            {
                return Convert.ToDecimal(value);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        #endregion

        #region System.Single

        /// <summary>Safely convert a value to float. If the value is null or cannot convert, return -1.</summary>
        /// <param name="value">Value</param>
        /// <returns>Return float value. If the value is null or cannot convert, return -1.</returns>
        public static float Float(object value)
        {
            return Float(value, DefaultFloat);
        }

        /// <summary>Safely convert a value to float.</summary>
        /// <param name="value">Value</param>
        /// <param name="defaultValue">Default value. If the value is null or cannot convert to float, return the defaultValue.</param>
        /// <returns>Return float value. If the value is null or cannot convert to float, return defaultValue.</returns>
        public static float Float(object value, float defaultValue)
        {
            float? tempValue = NullableFloat(value);
            return tempValue ?? defaultValue;
        }

        /// <summary>Nullable Safely convert a value to float. If the value is null or cannot convert, return null.</summary>
        /// <param name="value">Value</param>
        /// <returns>Return float value. If the value is null or cannot convert to float, return null.</returns>
        public static float? NullableFloat(object value)
        {
            return NullableFloat(value, null);
        }

        /// <summary>Nullable Safely convert a value to float.</summary>
        /// <param name="value">Value</param>
        /// <param name="defaultValue">Default value. If the value is null or cannot convert to float, return the defaultValue.</param>
        /// <returns>Return float value. If the value is null or cannot convert to float, return defaultValue.</returns>
        public static float? NullableFloat(object value, float? defaultValue)
        {
            if (IsNull(value))
            {
                return defaultValue;
            }

            // Try convert the value to float.
            try
            {
                return Convert.ToSingle(value);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        #endregion

        #region System.Double

        /// <summary>Safely convert a value to double. If the value is null or cannot convert, return -1.</summary>
        /// <param name="value">Value</param>
        /// <returns>Return double value. If the value is null or cannot convert, return -1.</returns>
        public static double Double(object value)
        {
            return Double(value, DefaultDouble);
        }

        /// <summary>Safely convert a value to double.</summary>
        /// <param name="value">Value</param>
        /// <param name="defaultValue">Default value. If the value is null or cannot convert to double, return the defaultValue.</param>
        /// <returns>Return double value. If the value is null or cannot convert to double, return defaultValue.</returns>
        public static double Double(object value, double defaultValue)
        {
            double? tempValue = NullableDouble(value);
            return tempValue ?? defaultValue;
        }

        /// <summary>Nullable Safely convert a value to double. If the value is null or cannot convert, return null.</summary>
        /// <param name="value">Value</param>
        /// <returns>Return double value. If the value is null or cannot convert to double, return null.</returns>
        public static double? NullableDouble(object value)
        {
            return NullableDouble(value, null);
        }

        /// <summary>Nullable Safely convert a value to double.</summary>
        /// <param name="value">Value</param>
        /// <param name="defaultValue">Default value. If the value is null or cannot convert to double, return the defaultValue.</param>
        /// <returns>Return double value. If the value is null or cannot convert to double, return defaultValue.</returns>
        public static double? NullableDouble(object value, double? defaultValue)
        {
            if (IsNull(value))
            {
                return defaultValue;
            }

            // Try convert the value to double.
            try
            {
                return Convert.ToDouble(value);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        #endregion

        #region System.Guid

        /// <summary>Safely convert a value to guid. If the value is null or cannot convert, return Guid.Empty.</summary>
        /// <param name="value">Value</param>
        /// <returns>Return guid value. If the value is null or cannot convert, return Guid.Empty.</returns>
        public static Guid Guid(object value)
        {
            return Guid(value, DefaultGuid);
        }

        /// <summary>Safely convert a value to guid.</summary>
        /// <param name="value">Value</param>
        /// <param name="defaultValue">Default value. If the value is null or cannot convert to guid, return the defaultValue.</param>
        /// <returns>Return guid value. If the value is null or cannot convert to guid, return defaultValue.</returns>
        public static Guid Guid(object value, Guid defaultValue)
        {
            Guid? tempValue = NullableGuid(value);
            return tempValue ?? defaultValue;
        }

        /// <summary>Nullable Safely convert a value to guid. If the value is null or cannot convert, return null.</summary>
        /// <param name="value">Value</param>
        /// <returns>Return guid value. If the value is null or cannot convert, return null.</returns>
        public static Guid? NullableGuid(object value)
        {
            return NullableGuid(value, null);
        }

        /// <summary>Nullable Safely convert a value to guid.</summary>
        /// <param name="value">Value</param>
        /// <param name="defaultValue">Default value. If the value is null or cannot convert to guid, return the defaultValue.</param>
        /// <returns>Return guid value. If the value is null or cannot convert to guid, return defaultValue.</returns>
        public static Guid? NullableGuid(object value, Guid? defaultValue)
        {
            if (IsNull(value))
            {
                return defaultValue;
            }

            // String.
            if (value is string)
            {
                // Try convert the value to guid.
                try
                {
                    return new Guid((string)value);
                }
                catch (Exception)
                {
                    return defaultValue;
                }
            }

            // Guid.
            if (value is Guid)
            {
                return (Guid)value;
            }

            // Invalid.
            return defaultValue;
        }

        #endregion

        #region System.Uri

        /// <summary>Safely convert a value to uri. If the value is null or cannot convert, return null.</summary>
        /// <param name="value">Value</param>
        /// <returns>Return uri value. If the value is null or cannot convert, return null.</returns>
        public static Uri Uri(object value)
        {
            return Uri(value, DefaultUri);
        }

        /// <summary>Safely convert a value to uri.</summary>
        /// <param name="value">Value</param>
        /// <param name="defaultValue">Default value. If the value is null or cannot convert to uri, return the defaultValue.</param>
        /// <returns>Return uri value. If the value is null or cannot convert to uri, return defaultValue.</returns>
        public static Uri Uri(object value, Uri defaultValue)
        {
            Uri tempValue = NullableUri(value);
            return tempValue ?? defaultValue;
        }

        /// <summary>Nullable Safely convert a value to uri. If the value is null or cannot convert, return null.</summary>
        /// <param name="value">Value</param>
        /// <returns>Return uri value. If the value is null or cannot convert to uri, return null.</returns>
        public static Uri NullableUri(object value)
        {
            if (IsNull(value))
            {
                return null;
            }

            // String.
            if (value is string)
            {
                // Try convert the value to System.Uri.
                try
                {
                    return new Uri((string)value);
                }
                catch (Exception)
                {
                    return null;
                }
            }

            // Uri.
            if (value is Uri)
            {
                return (Uri)value;
            }

            // Invalid.
            return null;
        }

        #endregion

        #region System.Version

        /// <summary>Safely convert a value to System.Version. If the value is null or cannot convert, return null.</summary>
        /// <param name="value">Value</param>
        /// <returns>Return System.Version value. If the value is null or cannot convert to System.Version, return null.</returns>
        public static Version Version(object value)
        {
            return Version(value, DefaultVersion);
        }

        /// <summary>Safely convert a value to System.Version.</summary>
        /// <param name="value">Value</param>
        /// <param name="defaultValue">Default value. If the value is null or cannot convert to System.Version, return the defaultValue.</param>
        /// <returns>Return System.Version value. If the value is null or cannot convert to System.Version, return defaultValue.</returns>
        public static Version Version(object value, Version defaultValue)
        {
            Version tempValue = NullableVersion(value);
            return tempValue ?? defaultValue;
        }

        /// <summary>Nullable Safely convert a value to System.Version. If the value is null or cannot convert, return null.</summary>
        /// <param name="value">Value</param>
        /// <returns>Return System.Version value. If the value is null or cannot convert to System.Version, return null.</returns>
        public static Version NullableVersion(object value)
        {
            if (IsNull(value))
            {
                return null;
            }

            // String.
            if (value is string)
            {
                // Try convert the value to System.Version.
                try
                {
                    return new Version((string)value);
                }
                catch (Exception)
                {
                    return null;
                }
            }

            // Version.
            if (value is Version)
            {
                return (Version)value;
            }

            // Invalid.
            return null;
        }

        #endregion

        #region Enum

        /// <summary>Safely convert value to enum.</summary>
        /// <typeparam name="T">Enum type</typeparam>
        /// <param name="value">Value</param>
        /// <returns>Return enum value. If the value cannot convert to the enum, return default(T).</returns>
        public static T Enum<T>(int value) where T : struct
        {
            return Enum(value, default(T));
        }

        /// <summary>Safely convert value to enum.</summary>
        /// <typeparam name="T">Enum type</typeparam>
        /// <param name="value">Value</param>
        /// <param name="defaultValue">Default value. If the value cannot convert to the enum, return the defaultValue.</param>
        /// <returns>Return enum value. If the value cannot convert to the enum, return defaultValue.</returns>
        public static T Enum<T>(int value, T defaultValue) where T : struct
        {
            T tempResult;

            // Try convert the value to enum.
            try
            {
                tempResult = (T)System.Enum.ToObject(typeof(T), value);
            }
            catch (Exception)
            {
                tempResult = defaultValue;
            }

            return tempResult;
        }

        /// <summary>Safely convert value to enum.</summary>
        /// <typeparam name="T">Enum type</typeparam>
        /// <param name="value">Value</param>
        /// <returns>Return enum value. If the value cannot convert to the enum, return default(T).</returns>
        public static T Enum<T>(string value) where T : struct
        {
            return Enum(value, default(T));
        }

        /// <summary>Safely convert value to enum.</summary>
        /// <typeparam name="T">Enum type</typeparam>
        /// <param name="value">Value</param>
        /// <param name="defaultValue">Default value. If the value cannot convert to the enum, return the defaultValue.</param>
        /// <returns>Return enum value. If the value cannot convert to the enum, return defaultValue.</returns>
        public static T Enum<T>(string value, T defaultValue) where T : struct
        {
            T tempResult;

            // Try convert the value to enum.
            try
            {
                tempResult = (T)System.Enum.Parse(typeof(T), value,true);
            }
            catch (Exception)
            {
                tempResult = defaultValue;
            }

            return tempResult;
        }
        #endregion

        #endregion
    }
}
