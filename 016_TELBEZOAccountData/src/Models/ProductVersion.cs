/*
 * Holds a four-part version number whose setters require major ≥ 1 and the other parts ≥ 0, so
 * every construction path, parsing included, runs through those checks. Versions order part by
 * part through CompareTo and the relational operators, compare by value through Equals and ==, and
 * print through ToString or ToFullVersion. Parse and the string constructor wrap TryParse and turn
 * its failure into an exception.
 */
using System;

namespace TELBEZO.Account.Data.Models
{
    public class ProductVersion : IComparable
    {
        /// <summary>
        /// Backing fields start at 0, so each constructor puts 1 into _major first; 0 would break
        /// the major ≥ 1 rule that the setter guards.
        /// </summary>
        private int _major;
        private int _minor;
        private int _build;
        private int _revision;

        public int Major
        {
            get { return _major; }
            set
            {
                if (value <= 0)
                {
                    throw new InvalidOperationException("Invalid version value. Major version cant be 0 or less than 0");
                }
                _major = value;
            }
        }
        public int Minor
        {
            get { return _minor; }
            set
            {
                if (value < 0)
                {
                    throw new InvalidOperationException("Invalid version value. Minor version cant be negative");
                }
                _minor = value;
            }
        }
        public int Build
        {
            get { return _build; }
            set
            {
                if (value < 0)
                {
                    throw new InvalidOperationException("Invalid version value. Minor version cant be negative");
                }
                _build = value;
            }
        }
        public int Revision
        {
            get { return _revision; }
            set
            {
                if (value < 0)
                {
                    throw new InvalidOperationException("Invalid version value. Minor version cant be negative");
                }
                _revision = value;
            }
        }

        public ProductVersion()
        {
            _major = 1;
        }

        public ProductVersion(int major)
        {
            // Seeds the default first; the Major setter then validates the argument and throws for
            // 0 or a negative value.
            _major = 1;
            Major = major;
        }

        /// <summary>
        /// Each chained constructor runs the shorter one first, so new ProductVersion(2, 5) checks
        /// 2, then 5, and leaves build and revision at 0.
        /// </summary>
        public ProductVersion(int major, int minor) : this(major)
        {
            Minor = minor;
        }

        public ProductVersion(int major, int minor, int build) : this(major, minor)
        {
            Build = build;
        }

        public ProductVersion(int major, int minor, int build, int revision) : this(major, minor, build)
        {
            Revision = revision;
        }

        public ProductVersion(string version)
        {
            _major = 1;
            var ver = Parse(version);
            // The parsed parts pass through the setters a second time as they are copied.
            Major = ver.Major;
            Minor = ver.Minor;
            Build = ver.Build;
            Revision = ver.Revision;
        }

        public string ToFullVersion()
        {
            // Unlike ToString, this always prints all four parts, e.g. 1.2.3.0.
            return string.Format("{0}.{1}.{2}.{3}", Major, Minor, Build, Revision);
        }

        #region IComparable Implementation
        public int CompareTo(object obj)
        {
            var vObj = obj as ProductVersion;
            if (vObj == null)
            {
                throw new Exception("Object is no an ProductVersion type");
            }
            if (Major != vObj.Major)
            {
                return (Major > vObj.Major ? 1 : -1);
            }
            if (Minor != vObj.Minor)
            {
                return (Minor > vObj.Minor ? 1 : -1);
            }
            if (Build != vObj.Build)
            {
                return (Build > vObj.Build ? 1 : -1);
            }
            if (Revision != vObj.Revision)
            {
                return (Revision > vObj.Revision ? 1 : -1);
            }
            return 0;
        }
        #endregion

        public override int GetHashCode()
        {
            var hash = 0;
            hash |= (Major & 0X0F) << 28;
            hash |= (Minor & 0XFF) << 20;
            hash |= (Build & 0XFF) << 12;
            hash |= Revision & 0XFFF;
            return hash;
        }

        public override bool Equals(object obj)
        {
            // Value equality over all four parts; null or a non-ProductVersion object is simply
            // unequal, not an error.
            if (obj == null || !(obj is ProductVersion))
            {
                return false;
            }
            var vObj = (ProductVersion)obj;
            if (Major == vObj.Major && Minor == vObj.Minor && Build == vObj.Build && Revision == vObj.Revision)
            {
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            var ver = string.Empty;
            if (Revision != 0)
            {
                ver = string.Format("{0}.{1}.{2}.{3}", Major, Minor, Build, Revision);
            }
            else
            {
                ver = string.Format("{0}.{1}.{2}", Major, Minor, Build);
            }
            return ver;
        }

        #region Comparison Operator Overloading
        public static bool operator ==(ProductVersion v1, ProductVersion v2)
        {
            // Handles a null left side without calling Equals: two nulls are equal, and null and a
            // version are not.
            if (ReferenceEquals(v1, null))
            {
                return ReferenceEquals(v2, null);
            }
            return v1.Equals(v2);
        }

        public static bool operator !=(ProductVersion v1, ProductVersion v2)
        {
            return !(v1 == v2);
        }

        /// <summary>
        /// Both operands must be non-null: a null left side throws NullReferenceException, and a
        /// null right side makes CompareTo throw.
        /// </summary>
        public static bool operator >(ProductVersion v1, ProductVersion v2)
        {
            return v1.CompareTo(v2) == 1;
        }

        public static bool operator <(ProductVersion v1, ProductVersion v2)
        {
            return v1.CompareTo(v2) == -1;
        }

        public static bool operator >=(ProductVersion v1, ProductVersion v2)
        {
            return (v1.Equals(v2)) || (v1.CompareTo(v2) == 1);
        }

        public static bool operator <=(ProductVersion v1, ProductVersion v2)
        {
            return (v1.Equals(v2)) || (v1.CompareTo(v2) == -1);
        }
        #endregion

        public static ProductVersion Parse(string version)
        {
            ProductVersion val;
            if (!TryParse(version, out val))
            {
                throw new InvalidCastException("Invalid version format " + version + ". Expected format is Major.Minor.Revision");
            }
            return val;
        }

        public static bool TryParse(string version, out ProductVersion appVersion)
        {
            appVersion = null;
            // Reject if version is empty
            if (string.IsNullOrWhiteSpace(version))
            {
                return false;
            }
            try
            {
                // Only the ends are trimmed; "1.2.3.4.5" splits into five parts and is rejected,
                // while fewer than four parts leave the missing ones at 0.
                string[] cols = version.Trim().Split('.');
                if (cols.Length > 4)
                {
                    return false;
                }
                var vTmp = new ProductVersion();
                if (cols.Length >= 1)
                {
                    var val = cols[0];
                    // int.Parse throws on empty, non-numeric or overflowing text such as "1..2",
                    // and the setters throw on out-of-range values such as "0.1"; the catch below
                    // maps all of these to false.
                    vTmp.Major = int.Parse(val);
                    if (cols.Length >= 2)
                    {
                        val = cols[1];
                        vTmp.Minor = int.Parse(val);
                        if (cols.Length >= 3)
                        {
                            val = cols[2];
                            vTmp.Build = int.Parse(val);
                            if (cols.Length == 4)
                            {
                                val = cols[3];
                                vTmp.Revision = int.Parse(val);
                            }
                        }
                    }
                }
                appVersion = vTmp;
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
