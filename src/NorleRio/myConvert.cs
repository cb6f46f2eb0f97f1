using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Globalization;

namespace NorleRio {
    /// <summary>
    /// static methods to do various conversions
    /// </summary>
    public static class myConvert {
        #region Converters from Object

        /// <summary>
        /// Converts the object to a string
        /// </summary>
        /// <param name="o">input</param>
        /// <returns>result</returns>
        public static string ToString(object o) {
            // Null and DBNull both become the empty string; the two-argument overload below does
            // the work.
            return ToString(o, string.Empty);
        }

        /// <summary>
        /// Converts the object to a string
        /// </summary>
        /// <param name="o">input</param>
        /// <param name="def">default</param>
        /// <returns>result</returns>
        public static string ToString(object o, string def) {
            // Any exception in the conversion is swallowed and def is returned, so callers never
            // see a throw from here.
            try {
                if (o == null || o is DBNull)
                    return def;

                return Convert.ToString(o);

            } catch {
                return def;
            }
        }

        /// <summary>
        /// Converts the object to a boolean
        /// </summary>
        /// <param name="o">input</param>
        /// <returns>result</returns>
        public static bool ToBoolean(object o) {
            return ToBoolean(o, false);
        }

        /// <summary>
        /// Converts the object to a boolean
        /// </summary>
        /// <param name="o">input</param>
        /// <param name="def">default</param>
        /// <returns>result</returns>
        public static bool ToBoolean(object o, bool def) {
            try {
                if (o == null || o is DBNull)
                    return def;

                else if (o is string || o is char) {
                    // A char is turned into a one-character string so both types take the same
                    // parse path.
                    string s = (o is char) ? ((char)o).ToString() : (string)o;
                    bool b;
                    // Boolean.TryParse accepts only "True" or "False", in any case and with
                    // surrounding whitespace. "1" and "0" are then mapped by hand, and anything
                    // else, such as "yes" or "2", gives def.
                    if (!Boolean.TryParse(s, out b)) {
                        if (s == "1" || s == "0")
                            b = s == "1";
                        else
                            b = def;
                    }
                    return b;

                } else if (o is DateTime)
                    return def;


                // Numeric types convert with nonzero meaning true. Types with no boolean
                // conversion throw and so return def.
                return Convert.ToBoolean(o);
            } catch {
                return def;
            }
        }


        /// <summary>
        /// Converts the object to a decimal
        /// </summary>
        /// <param name="o">input</param>
        /// <returns>result</returns>
        public static decimal ToDecimal(object o) {
            return ToDecimal(o, 0.0m);
        }

        /// <summary>
        /// Converts the object to a decimal
        /// </summary>
        /// <param name="o">input</param>
        /// <param name="def">default</param>
        /// <returns>result</returns>
        public static decimal ToDecimal(object o, decimal def) {
            // A DateTime becomes milliseconds since DateTime.MinValue (Ticks / 10000). One second
            // past MinValue gives 1000, which ToDateTime's double branch turns back into the same
            // instant.
            try {
                if (o == null || o is DBNull)
                    return def;

                else if (o is string || o is char) {
                    decimal d;
                    // Parsing uses the current culture, so "1,5" and "1.5" can give different
                    // results on different machines.
                    if (!Decimal.TryParse((o is char) ? ((char)o).ToString() : (string)o, out d))
                        d = def;
                    return d;

                } else if (o is DateTime)
                    return ((DateTime)o).Ticks / 10000;


                return Convert.ToDecimal(o);
            } catch {
                return def;
            }
        }

        /// <summary>
        /// Converts the object to a double
        /// </summary>
        /// <param name="o">input</param>
        /// <returns>result</returns>
        public static double ToDouble(object o) {
            return ToDouble(o, 0.0);
        }

        /// <summary>
        /// Converts the object to a double
        /// </summary>
        /// <param name="o">input</param>
        /// <param name="def">default</param>
        /// <returns>result</returns>
        public static double ToDouble(object o, double def) {
            // Same rules as ToDecimal, including DateTime as milliseconds since DateTime.MinValue.
            try {
                if (o == null || o is DBNull)
                    return def;

                else if (o is string || o is char) {
                    double d;
                    if (!Double.TryParse((o is char) ? ((char)o).ToString() : (string)o, out d))
                        d = def;
                    return d;

                } else if (o is DateTime)
                    return ((DateTime)o).Ticks / 10000;

                
                return Convert.ToDouble(o);
            } catch {
                return def;
            }
        }

        /// <summary>
        /// Converts the object to an integer
        /// </summary>
        /// <param name="o">input</param>
        /// <returns>result</returns>
        public static int ToInt(object o) {
            // Both ToInt overloads only forward to ToInt32.
            return ToInt32(o, 0);
        }

        /// <summary>
        /// Converts the object to an integer
        /// </summary>
        /// <param name="o">input</param>
        /// <param name="def">default</param>
        /// <returns>result</returns>
        public static int ToInt(object o, int def) {
            return ToInt32(o, def);         
        }


        /// <summary>
        /// Converts the object to an integer
        /// </summary>
        /// <param name="o">input</param>
        /// <returns>result</returns>
        public static int ToInt32(object o) {
            return ToInt32(o, 0);
        }

        /// <summary>
        /// Converts the object to an integer
        /// </summary>
        /// <param name="o">input</param>
        /// <param name="def">default</param>
        /// <returns>result</returns>
        public static int ToInt32(object o, int def) {
            try {
                if (o == null || o is DBNull)
                    return def;

                else if (o is string || o is char) {
                    int i;
                    // Int32.TryParse allows no decimal point here, so "12.5" gives def rather than
                    // 12.
                    if (!Int32.TryParse((o is char) ? ((char)o).ToString() : (string)o, out i))
                        i = def;
                    return i;

                } else if (o is bool)
                    return (((bool)o) ? 1 : 0);

                else if (o is DateTime)
                    return (int)(((DateTime)o).Ticks / TimeSpan.TicksPerMinute);

                // Doubles outside the int range are clamped rather than overflowing, so 3e9 gives
                // Int32.MaxValue. In-range doubles are rounded by Convert.ToInt32 to the nearest
                // even value at .5: 2.5 gives 2 and 3.5 gives 4. Out-of-range float or decimal
                // values throw and give def.
                if (o is double) {
                    if ((double)o >= (double)Int32.MaxValue) return Int32.MaxValue;
                    if ((double)o <= (double)Int32.MinValue) return Int32.MinValue;
                }

                return Convert.ToInt32(o);
            } catch {
                return def;
            }
        }


        /// <summary>
        /// Converts the object to an Ascii Integer (Esc is byte 1)
        /// </summary>
        /// <param name="o">input</param>
        /// <returns>result</returns>
        public static long AsciiToInt(object o) {
            // Packs up to the first three characters as base-256 digits, padding on the right with
            // zero bytes. "AB" gives 65*65536 + 66*256 = 4276736 and the empty string gives 0.
            // Characters above 255 spill into the next digit. Any other input type returns def.
            return AsciiToInt(o, 0);
        }

        /// <summary>
        /// Converts the object to an Ascii Integer (Esc is byte 1)
        /// </summary>
        /// <param name="o">input</param>
        /// <param name="def">default</param>
        /// <returns>result</returns>
        public static long AsciiToInt(object o, int def) {
            try {
                if (o == null || o is DBNull)
                    return def;

                else if (o is string || o is char) {
                    string s = (o is char) ? ((char)o).ToString() : (string)o;
                    long v = 0;
                    int c = 0;

                    foreach (char ch in s) {
                        v *= 256;
                        v += (int)ch;
                        // The break comes after the third character has been added, so at most
                        // three characters count.
                        if (++c > 2)
                            break;
                    }
                    // Shorter strings are shifted left until three byte positions are used, so "A"
                    // and "A\0\0" give the same value.
                    while (c < 3) {
                        v *= 256;
                        c++;
                    }
                    return v;
                }

                return def;
            } catch {
                return def;
            }
        }

        /// <summary>
        /// Converts the object to an 64 bit integer
        /// </summary>
        /// <param name="o">input</param>
        /// <returns>result</returns>
        public static Int64 ToInt64(object o) {
            return ToInt64(o, 0);
        }

        /// <summary>
        /// Converts the object to an integer
        /// </summary>
        /// <param name="o">input</param>
        /// <param name="def">default</param>
        /// <returns>result</returns>
        public static Int64 ToInt64(object o, Int64 def) {
            // Mirrors ToInt32. A DateTime becomes whole minutes since DateTime.MinValue, which is
            // what ToDateTime's int branch reverses.
            try {
                if (o == null || o is DBNull)
                    return def;

                else if (o is string || o is char) {
                    long i;
                    if (!Int64.TryParse((o is char) ? ((char)o).ToString() : (string)o, out i))
                        i = def;
                    return i;

                } else if (o is bool)
                    return ((bool)o) ? 1 : 0;

                else if (o is DateTime)
                    return ((DateTime)o).Ticks / TimeSpan.TicksPerMinute;

                // (double)Int64.MaxValue rounds up to 2^63, so the >= test also catches doubles
                // just above the long range before Convert.ToInt64 would throw.
                if (o is double) {
                    if ((double)o >= (double)Int64.MaxValue) return Int64.MaxValue;
                    if ((double)o <= (double)Int64.MinValue) return Int64.MinValue;
                }

                return Convert.ToInt64(o);
            } catch {
                return def;
            }
        }


        /// <summary>
        /// Converts the object to a DateTime
        /// </summary>
        /// <param name="o">input</param>
        /// <returns>result</returns>
        public static DateTime ToDateTime(object o) {
            return ToDateTime(o, DateTime.MinValue, string.Empty);
        }

        /// <summary>
        /// Converts the object to a DateTime
        /// </summary>
        /// <param name="o">input</param>
        /// <param name="def">default</param>
        /// <returns>result</returns>
        public static DateTime ToDateTime(object o, DateTime def) {
            return ToDateTime(o, def, string.Empty);
        }

        /// <summary>
        /// Converts the object to a DateTime
        /// </summary>
        /// <param name="o">input</param>
        /// <param name="def">default</param>
        /// <param name="fmt">date format to match (use single quotes for literals)</param>
        /// <returns>result</returns>
        public static DateTime ToDateTime(object o, DateTime def, string fmt) {
            try {
                if (o == null || o is DBNull)
                    return def;

                else if (o is string) {
                    DateTime dt;
                    if (!string.IsNullOrEmpty(fmt)) {
                        // A null provider means the current culture. NoCurrentDateDefault makes a
                        // time-only format such as "HHmm" yield date 0001-01-01 instead of today.
                        if (!DateTime.TryParseExact((string)o, fmt, null, DateTimeStyles.AllowLeadingWhite | DateTimeStyles.AllowTrailingWhite | DateTimeStyles.AllowInnerWhite|DateTimeStyles.NoCurrentDateDefault, out dt))
                            dt = def;
                    } else if (!DateTime.TryParse((string)o, out dt))
                        dt = def;
                    return dt;
                }

                else if (o is double)
                    return DateTime.MinValue.AddMilliseconds((double)o);

                else if (o is int)
                    return DateTime.MinValue.AddMinutes((int)o);

                else if (o is DateTime)
                    return (DateTime)o;

                return def;
            } catch {
                return def;
            }
        }

        /// <summary>
        /// Converts the object to a DateTime
        /// </summary>
        /// <param name="time">input</param>
        /// <param name="date">Date</param>
        /// <returns>result</returns>
        public static DateTime ToTime(string time, DateTime date) {
            // time must not be null, since nothing here catches that. The default format is
            // "HHmm", and two or more colons add seconds. "7:05" becomes "705", is padded to
            // "0705" and gives 07:05. "12:30:15" becomes "123015" and is read as HHmmss.
            string fmt = "HHmm";

            if (time.Contains(":")) {
                int len = time.Length;
                time = time.Replace(":", "");
                if (len - time.Length > 1) fmt += "ss";
            }

            int l = fmt.Length;

            // Over-long input keeps only its rightmost digits, so "201230" with no colons is read
            // as "1230".
            if (time.Length > l)
                time = time.Substring(time.Length - l);
            else
                time = time.PadLeft(fmt.Length, '0');

            // An unparseable time gives DateTime.MinValue, whose TimeOfDay is zero, so the result
            // is midnight of date.
            DateTime t = ToDateTime(time, DateTime.MinValue, fmt);
            t = date.Date.Add(t.TimeOfDay);

            return t;
        }


        /// <summary>
        /// Converts the object to a byte []
        /// </summary>
        /// <param name="o">input</param>
        /// <returns>result</returns>
        public static byte[] ToByteArray(object o) {
            // A value that is not a byte[] throws on the cast and returns null. Null therefore
            // means either a missing value or a wrong type.
            try {
                if (o != null && !(o is DBNull))
                    return (byte[])o;

                return null;
            } catch {
                return null;
            }
        }
        #endregion

        #region Converters from String

        /// <summary>
        /// convert a string to an int, with a default return value
        /// </summary>
        /// <param name="s">input text</param>
        /// <param name="def">default return value</param>
        /// <returns>number</returns>
        public static int StrToIntDef(string s, int def) {
            return ToInt32(s, def);
        }

        /// <summary>
        /// convert a string to a float, with a default value
        /// </summary>
        /// <param name="s">input text</param>
        /// <param name="def">default return value</param>
        /// <returns>number</returns>
        public static double StrToFloatDef(string s, double def) {
            return ToDouble(s, def);
        }

        /// <summary>
        /// Convert a string to a date time using default rules
        /// </summary>
        /// <param name="s">input text</param>
        /// <returns>result</returns>
        public static DateTime StrToDate(string s) {
            return ToDateTime(s, DateTime.MinValue, string.Empty);
        }

        /// <summary>
        /// Convert a string to a date time using a format
        /// </summary>
        /// <param name="s">input text</param>
        /// <param name="fmt">date format to match (use single quotes for literals)</param>
        /// <returns>result</returns>
        public static DateTime StrToDate(string s, string fmt) {
            return ToDateTime(s, DateTime.MinValue, fmt);
        }

        #endregion

        #region Converters to and from Byte Arrays

        /// <summary>
        /// convert a byte array to a string of hx numbers
        /// </summary>
        /// <param name="abData">data to convert</param>
        /// <returns>resultant string</returns>
        public static string ByteArrayToString(byte[] abData) {
            // abData must not be null. Each byte becomes two uppercase hex digits, so {0x0A, 0xFF}
            // gives "0AFF".
            var hex = new StringBuilder(abData.Length * 2);
            for (int i = 0; i < abData.Length; i++)
                hex.AppendFormat("{0:X2}", abData[i]);
            return hex.ToString();
        }
        #endregion

        /// <summary>
        /// convert a DataTable to a string array
        /// </summary>
        /// <param name="dt">data table</param>
        /// <returns>resultant array</returns>
        public static string[][] DataTableToStringArray(DataTable dt) {
            // Row 0 of the result holds the column names and each later row follows that column
            // order. A null table gives an empty array.
            List<string[]> res = new List<string[]>();

            if (dt != null) {
                List<string> row = new List<string>();

                foreach (DataColumn dc in dt.Columns)
                    row.Add(dc.ColumnName);
                res.Add(row.ToArray());

                List<string> r = new List<string>();

                foreach (DataRow dr in dt.Rows) {
                    // r is reused for every row, which works because ToArray copies it before
                    // Clear.
                    r.Clear();
                    foreach (string colName in row) {
                        try {
                            if (dr[colName] != null) {
                                try {
                                    // DBNull.ToString is the empty string, so database nulls come
                                    // out as "". An exception while reading a cell puts its
                                    // message in that cell.
                                    r.Add(dr[colName].ToString());
                                } catch (Exception e) {
                                    r.Add(e.Message);
                                }
                            } else
                                r.Add("");
                        } catch (Exception e) {
                            r.Add(e.Message);
                        }
                    }
                    res.Add(r.ToArray());
                }
            }

            return res.ToArray();

        }


    }
}
