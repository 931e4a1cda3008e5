using System;

namespace SyteVia.API.Common
{
    /// <summary>
    /// Every typed reader follows one pattern. A Nullable* method turns null, unconvertible or
    /// sentinel input into DBNull.Value, and the typed overload replaces that DBNull with the
    /// caller's default. Conversion errors are never thrown to the caller.
    /// </summary>
    public static class DbSafeValue
    {
        public const int DefaultInteger = -1;
        public const long DefaultLong = -1;
        public const bool DefaultBoolean = false;
        public static readonly string DefaultString = string.Empty;
        public static readonly Guid DefaultGuid = System.Guid.Empty;
        public static readonly DateTime DefaultDateTime = System.DateTime.MinValue;

        /// <summary>
        /// SQL Server datetime stores time in steps of 1/300 second, so its last instant is
        /// 23:59:59.997 rather than .999.
        /// </summary>
        private static readonly DateTime sqlDateMaxValue = new DateTime(9999, 12, 31, 23, 59, 59, 997);
        private static readonly DateTime sqlDateMinValue = new DateTime(1753, 1, 1);
        /// <summary>
        /// Static initializers run in text order. This one reads sqlDateMinValue through the
        /// property, so both private fields must stay declared above it, or it would hold
        /// DateTime.MinValue instead.
        /// </summary>
        public static readonly DateTime DefaultSqlDateTime = SqlDateMinValue;

        /// <summary>
        /// Returns "" instead of System.DBNull.Value.
        /// Returns string.empty if value is null (returned from a method)
        /// or if value is System.DBNull.Value. Otherwise returns value.ToString().
        /// </summary>
        public static string String(object value)
        {
            return String(value, DefaultString);
        }

        /// <summary>
        /// Returns string value of value or defaultVale if 
        /// value is NULL or DBNull. 
        /// </summary>
        public static string String(object value, string defaultValue)
        {
            object safe = NullableString(value);
            // Empty strings also come back as DBNull, so String("", "n/a") returns "n/a".
            if (safe == DBNull.Value) return defaultValue;
            // NullableString returns only a string or DBNull, so this cast does not throw.
            return (string)safe;
        }

        /// <summary>
        /// Returns a string or DBNull.Value from a string object.  
        /// </summary>
        public static object NullableString(object value)
        {
            // Anything SafeValue.IsNull reports as null maps to DBNull before any conversion is
            // tried.
            if (SafeValue.IsNull(value))
                return DBNull.Value;
            try
            {
                string safe = Convert.ToString(value);
                if (string.IsNullOrEmpty(safe))
                    return DBNull.Value;
                return safe;
            }
            catch (Exception)
            {
                return DBNull.Value;
            }
        }

        /// <summary>
        /// Returns a Guid from an object. 
        /// </summary>
        public static Guid Guid(object value)
        {
            return Guid(value, DefaultGuid);
        }

        /// <summary>
        /// Returns a Guid from an object or defaultValue
        /// if convert fails.
        /// </summary>
        public static Guid Guid(object value, Guid defaultValue)
        {
            object safe = NullableGuid(value);
            if (safe == DBNull.Value) return defaultValue;
            return (Guid)safe;
        }

        /// <summary>
        /// Returns a Guid or System.DBNull.Value from an object. 
        /// </summary>
        public static object NullableGuid(object value)
        {
            if (SafeValue.IsNull(value))
            {
                return DBNull.Value;
            }
            try
            {
                Guid result;
                if (value is Guid)
                {
                    result = (Guid)value;
                }
                else if (!(value is string))
                {
                    // Other types are converted through ToString, so a byte[] yields its type
                    // name, fails to parse and falls back to DBNull.
                    result = new Guid(value.ToString());
                }
                else
                {
                    result = new Guid((string)value);
                }
                // Guid.Empty is read as no value, so Guid(Guid.Empty, g) returns g.
                if (result == System.Guid.Empty)
                {
                    return DBNull.Value;
                }
                return result;
            }
            catch (Exception)
            {
                return DBNull.Value;
            }
        }

        /// <summary>
        /// Returns an integer from an object. 
        /// </summary>
        public static int Integer(object value)
        {
            // Falls back to 0, not DefaultInteger.
            return Integer(value, 0);
        }

        /// <summary>
        /// Returns an integer from an object or defaultValue
        /// if convert fails.
        /// </summary>
        public static int Integer(object value, int defaultValue)
        {
            object safe = NullableInteger(value);
            if (safe == DBNull.Value) return defaultValue;
            return (int)safe;
        }

        /// <summary>
        /// Returns an integer or System.DBNull.Value
        /// from an object. 
        /// </summary>
        public static object NullableInteger(object value)
        {
            int safe;
            object result;
            if (SafeValue.IsNull(value))
            {
                return DBNull.Value;
            }
            try
            {
                if (value is int)
                {
                    safe = (int)value;
                }
                else if (value is string)
                {
                    // Parse accepts only whole numbers in the current culture. Input such as
                    // "1.5", or a number past int range, throws and becomes DBNull.
                    safe = int.Parse((string)value);
                }
                else
                {
                    // Convert.ToInt32 rounds fractional numbers to even, so 2.5 gives 2 and 3.5
                    // gives 4. Values outside int range throw and end up as DBNull.
                    safe = Convert.ToInt32(value);
                }
                result = safe;
            }
            catch (Exception)
            {
                result = DBNull.Value;
            }
            return result;
        }

        /// <summary>
        /// Returns a Int64 from an object. 
        /// If value is not valid 0 is returned.
        /// </summary>
        public static long Long(object value)
        {
            // Falls back to 0, not DefaultLong.
            return Long(value, 0);
        }

        /// <summary>
        /// Returns an Int64 from an object or defaultValue
        /// if convert fails.
        /// </summary>
        public static long Long(object value, long defaultValue)
        {
            object safe = NullableLong(value);
            if (safe == DBNull.Value) return defaultValue;
            return (long)safe;
        }

        /// <summary>
        /// Returns an Int64 or System.DBNull.Value
        /// from an object.
        /// </summary>
        public static object NullableLong(object value)
        {
            long safe;
            object result;
            if (SafeValue.IsNull(value))
            {
                return DBNull.Value;
            }
            try
            {
                if (value is long)
                {
                    safe = (long)value;
                }
                else if (value is string)
                {
                    safe = long.Parse((string)value);
                }
                else
                {
                    // Rounding matches ToInt32, so 2.5 gives 2. Values beyond long range become
                    // DBNull.
                    safe = Convert.ToInt64(value);
                }
                result = safe;
            }
            catch (Exception)
            {
                result = DBNull.Value;
            }
            return result;
        }

        /// <summary>
        /// Return a bool from an object. 
        /// If value is not valid false is returned.
        /// </summary>
        public static bool Boolean(object value)
        {
            return Boolean(value, DefaultBoolean);
        }

        /// <summary>
        /// Returns a boolean from an object or defaultValue
        /// if convert fails.
        /// </summary>
        public static bool Boolean(object value, bool defaultValue)
        {
            object safe = NullableBoolean(value);
            if (safe == DBNull.Value) return defaultValue;
            return (bool)safe;
        }

        /// <summary>
        /// Returns an boolean or System.DBNull.Value from an object.
        /// </summary>
        public static object NullableBoolean(object value)
        {
            if (SafeValue.IsNull(value))
                return DBNull.Value;
            try
            {
                bool safe;

                if (value is bool)
                    safe = (bool)value;
                else if (value is string)
                    safe = bool.Parse((string)value);
                else
                    safe = Convert.ToBoolean(value);

                return safe;
            }
            catch (Exception)
            {
                return DBNull.Value;
            }
        }

        /// <summary>
        /// Returns an DateTime from an object. 
        /// If value is not valid DateTime.MinValue is returned.
        /// </summary>
        public static DateTime DateTime(object value)
        {
            return DateTime(value, DefaultDateTime);
        }

        /// <summary>
        /// Returns a DateTime from an object or defaultValue
        /// if convert fails.
        /// </summary>
        public static DateTime DateTime(object value, DateTime defaultValue)
        {
            object safe = NullableDateTime(value);
            if (safe == DBNull.Value) return defaultValue;
            return (DateTime)safe;
        }

        /// <summary>
        /// Returns a DateTime or System.DBNull.Value from an object.
        /// </summary>
        public static object NullableDateTime(object value)
        {
            if (SafeValue.IsNull(value))
                return DBNull.Value;
            try
            {
                // String input is parsed with the current culture, so "03/04/2020" reads as March
                // or April depending on the thread.
                var safe = Convert.ToDateTime(value);

                // The four boundary dates are treated as placeholders for no value, so a stored
                // 1753-01-01 comes back as the default. DateTime equality compares ticks only, so
                // Kind plays no part.
                if (safe == System.DateTime.MinValue || safe == System.DateTime.MaxValue ||
                    safe == SqlDateMinValue || safe == SqlDateMaxValue)
                    return DBNull.Value;

                return safe;
            }
            catch (Exception)
            {
                return DBNull.Value;
            }
        }

        /// <summary>
        /// Return the largest DateTime value that can be inserted into SQL Server
        /// </summary>
        public static DateTime SqlDateMaxValue => sqlDateMaxValue;

        /// <summary>
        /// Return the smallest DateTime value that can be inserted into SQL Server
        /// </summary>
        public static DateTime SqlDateMinValue => sqlDateMinValue;

        /// <summary>
        /// Returns an DateTime from an object. 
        /// If value is not valid SqlDateTime.MinValue is returned.
        /// </summary>
        public static DateTime SqlDateTime(object value)
        {
            return SqlDateTime(value, DefaultSqlDateTime);
        }

        /// <summary>
        /// Returns a DateTime from an object or defaultValue
        /// if convert fails.
        /// If defaultValue is out of range of DateTime supported by SQL Server
        /// SqlDateTime.MinValue is returned.
        /// </summary>
        public static DateTime SqlDateTime(object value, DateTime defaultValue)
        {
            object safe = NullableSqlDateTime(value);
            // The default is clamped as well: passing DateTime.MinValue returns 1753-01-01, not
            // 0001-01-01.
            if (safe == DBNull.Value) return ValidSqlDateTimeOrSqlDateTimeMin(defaultValue);
            return ValidSqlDateTimeOrSqlDateTimeMin((DateTime)safe);
        }

        /// <summary>
        /// Returns a DateTime or System.DBNull.Value from an object.
        /// </summary>
        public static object NullableSqlDateTime(object value)
        {
            if (SafeValue.IsNull(value))
                return DBNull.Value;
            try
            {
                var safe = Convert.ToDateTime(value);

                // There is no range check here, so a date such as 0500-01-01 passes through
                // unchanged. Only the SqlDateTime overloads clamp.
                if (safe == System.DateTime.MinValue || safe == System.DateTime.MaxValue ||
                    safe == SqlDateMinValue || safe == SqlDateMaxValue)
                    return DBNull.Value;

                return safe;
            }
            catch (Exception)
            {
                return DBNull.Value;
            }
        }

        /// <summary>
        /// Clamps into the range SQL Server datetime can hold, so 0500-01-01 becomes 1753-01-01 and
        /// 9999-12-31 23:59:59.999 becomes .997.
        /// </summary>
        private static DateTime ValidSqlDateTimeOrSqlDateTimeMin(DateTime dateTime)
        {
            if (dateTime > SqlDateMaxValue)
                return SqlDateMaxValue;
            if (dateTime < SqlDateMinValue)
                return SqlDateMinValue;

            return dateTime;
        }
    }
}
