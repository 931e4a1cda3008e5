using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace SyteVia.API.Common
{
  /// <summary>
  /// Specifies the operating system(s) that support the associated application.
  /// </summary>
  [AttributeUsage(AttributeTargets.All)]
  public class OperatingSystemInfo : Attribute
  {
    private const string Separator = ",";
    /// <summary>
    /// Guards the three lazy caches below. Monitor locks are reentrant, so a method may call others
    /// that take the same lock on the same thread.
    /// </summary>
    private static readonly object SyncRoot;
    private static OperatingSystems? _allSupportedOperatingSystems;
    private static Dictionary<OperatingSystems, OperatingSystemInfo> _operatingSystems;
    private static OperatingSystems[] _operatingSystemEnums;
    private long _bitFlag;
    private string _abbreviation;
    private string _friendlyName;
    private string _displayName;
    private string _shortName;
    private OperatingSystem _operatingSystem;
    private int? _minorVersion;
    private WindowsProductTypes? _productType;
    private bool _is64Bit;
    private bool _isSupported;

    /// <summary>
    /// Gets the supported operating systems.
    /// </summary>
    /// <value>The supported operating systems.</value>
    public static OperatingSystems AllSupportedOperatingSystems
    {
      // The result is computed once and cached. It is the OR of the keys of the supported members:
      // with supported keys 1 and 4, the result is 5. If none are supported, Unknown is cached and
      // never recomputed.
      get
      {
        OperatingSystems result = OperatingSystems.Unknown;
        lock (SyncRoot)
        {
          if (_allSupportedOperatingSystems == null)
          {
            Dictionary<OperatingSystems, OperatingSystemInfo> dictionary = GetOperatingSystems(true);
            if (dictionary != null && dictionary.Count > 0)
            {
              foreach (KeyValuePair<OperatingSystems, OperatingSystemInfo> keyValuePair in dictionary)
              {
                if (keyValuePair.Value != null && keyValuePair.Value.IsSupported)
                {
                  result |= keyValuePair.Key;
                }
              }
            }
            _allSupportedOperatingSystems = result;
          }
          else
            result = _allSupportedOperatingSystems.Value;
        }
        return result;
      }
    }

    /// <summary>
    /// Determines whether the specified <see cref="OperatingSystems"/> is <c>null</c> or empty.
    /// </summary>
    /// <param name="os">
    /// A <see cref="OperatingSystems"/> enumeration member, or <c>null</c>.
    /// </param>
    /// <returns>
    /// <c>True</c> if the value is <c>null</c> or <see cref="OperatingSystems.Unknown"/>.
    /// </returns>
    public static bool IsNullOrEmpty(OperatingSystems? os)
    {
      lock (SyncRoot)
      {
        if (os == null)
        {
          return true;
        }
        else
          return IsNullOrEmpty(os.Value);
      }
    }

    /// <summary>
    /// Determines whether the specified <see cref="OperatingSystems"/> is <c>null</c> or empty.
    /// </summary>
    /// <param name="os">
    /// A <see cref="OperatingSystems"/> enumeration member.
    /// </param>
    /// <returns>
    /// <c>True</c> if <paramref name="os"/> is <see cref="OperatingSystems.Unknown"/>.
    /// </returns>
    public static bool IsNullOrEmpty(OperatingSystems os)
    {
      return os == OperatingSystems.Unknown;
    }

    /// <summary>
    /// Determines whether the specified <see cref="OperatingSystemInfo"/> is <c>null</c> or empty.
    /// </summary>
    /// <param name="osInfo">
    /// A <see cref="OperatingSystemInfo"/> object reference, or <c>null</c>.
    /// </param>
    /// <returns>
    /// <c>True</c> if the object is <c>null</c>, a <see cref="DBNull"/>, or <see cref="OperatingSystemInfo.OperatingSystemEnum"/> is <see cref="OperatingSystems.Unknown"/>.
    /// </returns>
    public static bool IsNullOrEmpty(OperatingSystemInfo osInfo)
    {
      if (osInfo == null)
        return true;
      else if ((object)osInfo == DBNull.Value)
        return true;
      else
        return IsNullOrEmpty(osInfo.OperatingSystemEnum);
    }

    /// <summary>
    /// Determines whether the specified <see cref="OperatingSystems"/> value represents all supported operating systems.
    /// </summary>
    /// <param name="os">
    /// A <see cref="OperatingSystems"/> enumeration member, or <c>null</c>.
    /// </param>
    /// <returns>
    /// <c>True</c> if <paramref name="os"/> is neither <c>null</c> nor empty and its value includes <see cref="AllSupportedOperatingSystems"/>.
    /// </returns>
    public static bool IsAllOperatingSystems(OperatingSystems? os)
    {
      bool result;
      lock (SyncRoot)
      {
        result = false;
        if (!IsNullOrEmpty(os))
        {
          result = IsAllOperatingSystems(os.Value);
        }
      }
      return result;
    }

    /// <summary>
    /// Determines whether the specified <see cref="OperatingSystems"/> value represents all supported operating systems.
    /// </summary>
    /// <param name="os">
    /// A <see cref="OperatingSystems"/> enumeration member.
    /// </param>
    /// <returns>
    /// <c>True</c> if the bitwise and operation between <paramref name="os"/> and <see cref="AllSupportedOperatingSystems"/> equals to <see cref="AllSupportedOperatingSystems"/>.
    /// </returns>
    public static bool IsAllOperatingSystems(OperatingSystems os)
    {
      bool result;
      lock (SyncRoot)
      {
        result = false;
        if (!IsNullOrEmpty(os))
        {
          // If all supported members OR to 0b0101, then os 0b0111 gives true and 0b0100 gives
          // false. If AllSupportedOperatingSystems is Unknown (0), every non-empty os gives true.
          result = (os & AllSupportedOperatingSystems) == AllSupportedOperatingSystems;
        }
      }
      return result;
    }

    /// <summary>
    /// Determines whether the specified <see cref="OperatingSystemInfo"/> value represents all supported operating systems.
    /// </summary>
    /// <param name="osInfo">
    /// A <see cref="OperatingSystemInfo"/> object reference, or <c>null</c>.
    /// </param>
    /// <returns>
    /// <c>True</c> if <paramref name="osInfo"/> is neither <c>null</c> nor a <see cref="DBNull"/> and its <see cref="OperatingSystemInfo.OperatingSystemEnum"/> includes <see cref="AllSupportedOperatingSystems"/>.
    /// </returns>
    public static bool IsAllOperatingSystems(OperatingSystemInfo osInfo)
    {
      if (osInfo == null)
        return false;
      else if ((object)osInfo == DBNull.Value)
        return false;
      else
        return IsAllOperatingSystems(osInfo.OperatingSystemEnum);
    }

    /// <summary>
    /// Returns a dictionary of all the defined operating systems.
    /// </summary>
    /// <returns>
    /// Dictionary of all applicable <see cref="OperatingSystems"/> enumeration members and their associated <see cref="OperatingSystemInfo"/> attribute objects.
    /// </returns>
    public static Dictionary<OperatingSystems, OperatingSystemInfo> GetOperatingSystems()
    {
      return GetOperatingSystems(false);
    }

    /// <summary>
    /// Returns a dictionary of all the defined operating systems.
    /// </summary>
    /// <param name="supportedOnly">
    /// Determines whether only supported operating systems should be returned.
    /// </param>
    /// <returns>
    /// Dictionary of all applicable <see cref="OperatingSystems"/> enumeration members and their associated <see cref="OperatingSystemInfo"/> attribute objects.
    /// </returns>
    public static Dictionary<OperatingSystems, OperatingSystemInfo> GetOperatingSystems(bool supportedOnly)
    {
      // The filtered dictionary is new on each call. The unfiltered one returned below is the
      // shared cache itself, so callers must not modify it.
      if (supportedOnly)
      {
        Dictionary<OperatingSystems, OperatingSystemInfo> supported = new Dictionary<OperatingSystems, OperatingSystemInfo>();
        foreach (KeyValuePair<OperatingSystems, OperatingSystemInfo> keyValuePair in GetOperatingSystems(false))
        {
          // Every value in the cache is non-null, because only members with an attribute are
          // added.
          if (keyValuePair.Value.IsSupported)
            supported.Add(keyValuePair.Key, keyValuePair.Value);
        }
        return supported;
      }
      // The cache is built once, under the lock, in the order of Enum.GetValues, and reused on
      // later calls.
      lock (SyncRoot)
      {
        if (_operatingSystems == null)
        {
          _operatingSystems = new Dictionary<OperatingSystems, OperatingSystemInfo>();
          OperatingSystems[] osArray = GetOperatingSystemEnums();
          for (int i = 0; i < osArray.Length; i++)
          {
            OperatingSystems osEnum = osArray[i];
            OperatingSystemInfo osInfo = null;
            // Any reflection failure leaves osInfo null, so that member is left out of the cache
            // instead of failing the build.
            try
            {
              Type osType = typeof(OperatingSystems);
              // The member is found by its name. Only the first OperatingSystemInfo attribute on
              // it is used.
              MemberInfo[] members = osType.GetMember(osEnum.ToString());
              if (members != null && members.Length > 0)
              {
                object[] attributes = members[0].GetCustomAttributes(typeof(OperatingSystemInfo), true);
                if (attributes != null && attributes.Length > 0)
                {
                  osInfo = (OperatingSystemInfo)attributes[0];
                }
              }
            }
            catch (Exception)
            {
            }
            // Members without the attribute never enter the cache, so lookups for them return
            // null.
            if (osInfo != null)
            {
              if (supportedOnly)
              {
                if (osInfo.IsSupported == true)
                {
                  if (_operatingSystems.ContainsKey(osEnum))
                  {
                    _operatingSystems.Add(osEnum, osInfo);
                  }
                  else
                    _operatingSystems[osEnum] = osInfo;
                }
              }
              else
                if (_operatingSystems.ContainsKey(osEnum))
                {
                  _operatingSystems.Add(osEnum, osInfo);
                }
                else
                  _operatingSystems[osEnum] = osInfo;
            }
          }
        }
      }
      return _operatingSystems;
    }

    /// <summary>
    /// Returns a dictionary of all the defined operating systems, or <c>null</c>.
    /// </summary>
    /// <param name="os">
    /// A <see cref="OperatingSystems"/> enumeration member, or <c>null</c>.
    /// </param>
    /// <returns>
    /// Dictionary of selected <see cref="OperatingSystems"/> enumeration members and their associated <see cref="OperatingSystemInfo"/> attribute objects, or <c>null</c> if <paramref name="os"/> is <c>null</c> or <see cref="OperatingSystems.Unknown"/>.
    /// </returns>
    public static Dictionary<OperatingSystems, OperatingSystemInfo> GetOperatingSystems(OperatingSystems? os)
    {
      lock (SyncRoot)
      {
        Dictionary<OperatingSystems, OperatingSystemInfo> dictionary = null;
        if (!IsNullOrEmpty(os))
        {
          dictionary = GetOperatingSystems(os.Value);
        }
        return dictionary;
      }
    }

    /// <summary>
    /// Returns a dictionary of the defined operating systems contained in the specified value.
    /// </summary>
    /// <param name="os">
    /// One or more <see cref="OperatingSystems"/> enumeration members.
    /// </param>
    /// <returns>
    /// Dictionary of selected <see cref="OperatingSystems"/> enumeration members and their associated <see cref="OperatingSystemInfo"/> attribute objects; empty if no members apply.
    /// </returns>
    public static Dictionary<OperatingSystems, OperatingSystemInfo> GetOperatingSystems(OperatingSystems os)
    {
      lock (SyncRoot)
      {
        Dictionary<OperatingSystems, OperatingSystemInfo> dictionary = new Dictionary<OperatingSystems, OperatingSystemInfo>();
        // The member list includes Unknown (0 is contained in any value) and any composite member
        // whose bits are all set. The filter below drops Unknown and AllOperatingSystems.
        OperatingSystems[] osArray = GetOperatingSystemEnums(os);
        for (int i = 0; i < osArray.Length; i++)
        {
          OperatingSystems selectedOS = osArray[i];
          if (selectedOS != OperatingSystems.Unknown && selectedOS != OperatingSystems.AllOperatingSystems)
          {
            OperatingSystemInfo info = GetOperatingSystemInfo(selectedOS);
            if (info != null)
            {
              if (dictionary.ContainsKey(selectedOS))
              {
                dictionary.Add(selectedOS, info);
              }
              else
                dictionary[selectedOS] = info;
            }
          }
        }
        return dictionary;
      }
    }

    /// <summary>
    /// Returns a dictionary of all the defined operating systems that match the specified comma-delimited value string.
    /// </summary>
    /// <param name="os">
    /// A comma-delimited string of one or more <see cref="OperatingSystemInfo.FriendlyName"/>, <see cref="Version"/>, <see cref="OperatingSystemInfo.DisplayName"/>, or <see cref="OperatingSystemInfo.Abbreviation"/> values.
    /// </param>
    /// <returns>
    /// Dictionary of selected <see cref="OperatingSystems"/> enumeration members and their associated <see cref="OperatingSystemInfo"/> attribute objects; empty if no members apply.
    /// </returns>
    public static Dictionary<OperatingSystems, OperatingSystemInfo> GetOperatingSystems(string os)
    {
      lock (SyncRoot)
      {
        Dictionary<OperatingSystems, OperatingSystemInfo> dictionary = new Dictionary<OperatingSystems, OperatingSystemInfo>();
        if (!String.IsNullOrEmpty(os))
        {
          // Splits on ",", drops empty entries, and trims each token, so "a, ,b" yields "a" and
          // "b". Each comparison ignores case.
          string[] arr = os.Split(new string[] { Separator }, StringSplitOptions.RemoveEmptyEntries);
          for (int i = 0; i < arr.Length; i++)
          {
            string parsedValue = arr[i];
            string s = parsedValue.Trim();
            // Within one token, the first member in cache order that matches wins, because of the
            // break. A repeated token writes the same key again through the indexer, so it does
            // not throw.
            foreach (KeyValuePair<OperatingSystems, OperatingSystemInfo> osInfo in GetOperatingSystems())
            {
              if (
                String.Compare(osInfo.Value.FriendlyName, s, true) == 0 ||
                String.Compare(osInfo.Value.ShortName, s, true) == 0 ||
                String.Compare(osInfo.Value.Abbreviation, s, true) == 0 ||
                String.Compare(osInfo.Value.DisplayName, s, true) == 0 ||
                String.Compare(osInfo.Value.VersionString, s, true) == 0 ||
                String.Compare(osInfo.Value.OperatingSystemEnum.ToString(), s, true) == 0
                )
              {
                dictionary[osInfo.Key] = osInfo.Value;
                break;
              }
            }
          }
        }
        return dictionary;
      }
    }

    /// <summary>
    /// Returns a dictionary containing selected operating system information associated with the specified bit flag.
    /// </summary>
    /// <param name="osBitFlag">
    /// A Nullable bit flag 64-bit signed integer representing the desired operating systems.
    /// </param>
    public static Dictionary<OperatingSystems, OperatingSystemInfo> GetOperatingSystems(long? osBitFlag)
    {
      lock (SyncRoot)
      {
        Dictionary<OperatingSystems, OperatingSystemInfo> dictionary = new Dictionary<OperatingSystems, OperatingSystemInfo>();
        if (osBitFlag != null)
        {
          // Only supported members are tested, excluding AllOperatingSystems and Unknown.
          foreach (KeyValuePair<OperatingSystems, OperatingSystemInfo> osInfo in GetOperatingSystems(true))
          {
            if (osInfo.Value != null && osInfo.Value.IsSupported && osInfo.Key != OperatingSystems.AllOperatingSystems && osInfo.Key != OperatingSystems.Unknown)
            {
              long osFlag = (long)osInfo.Key;
              // A member matches if it shares any bit with the flag, not all of them. With flag
              // 0b0110 and supported members 2, 4 and 8, members 2 and 4 are returned. Add cannot
              // meet a duplicate, because the keys come from a dictionary.
              if ((osFlag & osBitFlag.Value) != 0)
                dictionary.Add(osInfo.Key, osInfo.Value);
            }
          }
        }
        return dictionary;
      }
    }

    /// <summary>
    /// Returns friendly name(s) for the operating system <see cref="OperatingSystems"/> member(s), if <paramref name="os"/> is <c>null</c> or empty, an empty string is returned.
    /// </summary>
    /// <param name="os"><see cref="OperatingSystems"/> value for which to get friendly name(s).</param>
    /// <returns>String representing the friendly name(s) of the <see cref="OperatingSystems"/> member(s).</returns>
    public static string GetOperatingSystemFriendlyNames(OperatingSystems? os)
    {
      lock (SyncRoot)
      {
        string friendlyNames = string.Empty;
        if (!IsNullOrEmpty(os))
        {
          friendlyNames = GetOperatingSystemFriendlyNames(os.Value);
        }
        return friendlyNames;
      }
    }

    /// <summary>
    /// Returns friendly name(s) for the supported operating system <see cref="OperatingSystems"/> member(s), if <paramref name="os"/> is empty, an empty string is returned.
    /// </summary>
    /// <param name="os"><see cref="OperatingSystems"/> value for which to get friendly name(s).</param>
    /// <returns>String representing the friendly name(s) of the <see cref="OperatingSystems"/> member(s).</returns>
    public static string GetOperatingSystemFriendlyNames(OperatingSystems os)
    {
      lock (SyncRoot)
      {
        StringBuilder nameBuilder = new StringBuilder();
        OperatingSystems[] osArray = GetOperatingSystemEnums(os);
        for (int i = 0; i < osArray.Length; i++)
        {
          OperatingSystems selectedOS = osArray[i];
          // Only supported members are listed, joined with "," in enum value order. Composite and
          // empty values are skipped, so just the single members appear.
          if (selectedOS != OperatingSystems.AllOperatingSystems && selectedOS != OperatingSystems.Unknown)
          {
            OperatingSystemInfo osInfo = GetOperatingSystemInfo(selectedOS);
            if (osInfo != null && osInfo.IsSupported)
            {
              if (nameBuilder.Length > 0)
              {
                nameBuilder.Append(Separator);
              }
              nameBuilder.Append(osInfo.FriendlyName);
            }
          }
        }
        return nameBuilder.ToString();
      }
    }

    /// <summary>
    /// Returns a display name for the operating system <see cref="OperatingSystems"/> member(s), if <paramref name="os"/> is <c>null</c> or empty, an empty string is returned.
    /// </summary>
    /// <param name="os"><see cref="OperatingSystems"/> value for which to get display name(s).</param>
    /// <returns>String representing the display name(s) of the <see cref="OperatingSystems"/> member(s).</returns>
    public static string GetOperatingSystemDisplayNames(OperatingSystems? os)
    {
      lock (SyncRoot)
      {
        string displayNames = string.Empty;
        if (!IsNullOrEmpty(os))
        {
          displayNames = GetOperatingSystemDisplayNames(os.Value);
        }
        return displayNames;
      }
    }

    /// <summary>
    /// Returns a display name for the supported operating system <see cref="OperatingSystems"/> member(s), if <paramref name="os"/> is empty, an empty string is returned.
    /// </summary>
    /// <param name="os"><see cref="OperatingSystems"/> value for which to get display name(s).</param>
    /// <returns>String representing the display name(s) of the <see cref="OperatingSystems"/> member(s).</returns>
    public static string GetOperatingSystemDisplayNames(OperatingSystems os)
    {
      lock (SyncRoot)
      {
        StringBuilder nameBuilder = new StringBuilder();
        OperatingSystems[] osArray = GetOperatingSystemEnums(os);
        for (int i = 0; i < osArray.Length; i++)
        {
          OperatingSystems selectedOS = osArray[i];
          // Same rules as for friendly names: supported single members only, joined with ",".
          if (selectedOS != OperatingSystems.AllOperatingSystems && selectedOS != OperatingSystems.Unknown)
          {
            OperatingSystemInfo osInfo = GetOperatingSystemInfo(selectedOS);
            if (osInfo != null && osInfo.IsSupported)
            {
              if (nameBuilder.Length > 0)
              {
                nameBuilder.Append(Separator);
              }
              nameBuilder.Append(osInfo.DisplayName);
            }
          }
        }
        return nameBuilder.ToString();
      }
    }

    /// <summary>
    /// Returns short name(s) for the operating system <see cref="OperatingSystems"/> member(s), if <paramref name="os"/> is <c>null</c> or empty, an empty string is returned.
    /// </summary>
    /// <param name="os"><see cref="OperatingSystems"/> value for which to get short name(s).</param>
    /// <returns>String representing the short name(s) of the <see cref="OperatingSystems"/> member(s).</returns>
    public static string GetOperatingSystemShortNames(OperatingSystems? os)
    {
      lock (SyncRoot)
      {
        string shortNames = string.Empty;
        if (!IsNullOrEmpty(os))
        {
          shortNames = GetOperatingSystemShortNames(os.Value);
        }
        return shortNames;
      }
    }

    /// <summary>
    /// Returns short name(s) for the supported operating system <see cref="OperatingSystems"/> member(s), if <paramref name="os"/> is empty, an empty string is returned.
    /// </summary>
    /// <param name="os"><see cref="OperatingSystems"/> value for which to get short name(s).</param>
    /// <returns>String representing the short name(s) of the <see cref="OperatingSystems"/> member(s).</returns>
    public static string GetOperatingSystemShortNames(OperatingSystems os)
    {
      lock (SyncRoot)
      {
        StringBuilder nameBuilder = new StringBuilder();
        OperatingSystems[] osArray = GetOperatingSystemEnums(os);
        for (int i = 0; i < osArray.Length; i++)
        {
          OperatingSystems selectedOS = osArray[i];
          // Same rules as for friendly names: supported single members only, joined with ",".
          if (selectedOS != OperatingSystems.AllOperatingSystems && selectedOS != OperatingSystems.Unknown)
          {
            OperatingSystemInfo osInfo = GetOperatingSystemInfo(selectedOS);
            if (osInfo != null && osInfo.IsSupported)
            {
              if (nameBuilder.Length > 0)
              {
                nameBuilder.Append(Separator);
              }
              nameBuilder.Append(osInfo.ShortName);
            }
          }
        }
        return nameBuilder.ToString();
      }
    }

    /// <summary>
    /// Returns abbreviation(s) for the operating system <see cref="OperatingSystems"/> member(s), if <paramref name="os"/> is <c>null</c> or empty, an empty string is returned.
    /// </summary>
    /// <param name="os"><see cref="OperatingSystems"/> value for which to get abbreviation(s).</param>
    /// <returns>String representing the abbreviation(s) of the <see cref="OperatingSystems"/> member(s).</returns>
    public static string GetOperatingSystemAbbreviations(OperatingSystems? os)
    {
      lock (SyncRoot)
      {
        string abbreviations = string.Empty;
        if (!IsNullOrEmpty(os))
        {
          abbreviations = GetOperatingSystemAbbreviations(os.Value);
        }
        return abbreviations;
      }
    }

    /// <summary>
    /// Returns abbreviation(s) for the supported operating system <see cref="OperatingSystems"/> member(s), if <paramref name="os"/> is empty, an empty string is returned.
    /// </summary>
    /// <param name="os"><see cref="OperatingSystems"/> value for which to get abbreviation(s).</param>
    /// <returns>String representing the abbreviation(s) of the <see cref="OperatingSystems"/> member(s).</returns>
    public static string GetOperatingSystemAbbreviations(OperatingSystems os)
    {
      lock (SyncRoot)
      {
        StringBuilder nameBuilder = new StringBuilder();
        OperatingSystems[] osArray = GetOperatingSystemEnums(os);
        for (int i = 0; i < osArray.Length; i++)
        {
          OperatingSystems selectedOS = osArray[i];
          // Same rules as for friendly names: supported single members only, joined with ",".
          if (selectedOS != OperatingSystems.AllOperatingSystems && selectedOS != OperatingSystems.Unknown)
          {
            OperatingSystemInfo osInfo = GetOperatingSystemInfo(selectedOS);
            if (osInfo != null && osInfo.IsSupported)
            {
              if (nameBuilder.Length > 0)
              {
                nameBuilder.Append(Separator);
              }
              nameBuilder.Append(osInfo.Abbreviation);
            }
          }
        }
        return nameBuilder.ToString();
      }
    }

    /// <summary>
    /// Returns information for the specified <see cref="OperatingSystems"/> member.
    /// </summary>
    /// <param name="os"><see cref="OperatingSystems"/> enumeration member for which to get information.</param>
    /// <returns><see cref="OperatingSystemInfo"/> instance containing information for the specified <see cref="OperatingSystems"/> member.</returns>
    public static OperatingSystemInfo GetOperatingSystemInfo(OperatingSystems? os)
    {
      OperatingSystemInfo result = null;
      lock (SyncRoot)
      {
        // Null and Unknown give null without searching.
        if (!IsNullOrEmpty(os))
        {
          result = GetOperatingSystemInfo(os.Value);
        }
        return result;
      }
    }

    /// <summary>
    /// Returns information for the specified <see cref="OperatingSystems"/> member.
    /// </summary>
    /// <param name="os"><see cref="OperatingSystems"/> enumeration member for which to get information.</param>
    /// <returns><see cref="OperatingSystemInfo"/> instance containing information for the specified <see cref="OperatingSystems"/> member.</returns>
    public static OperatingSystemInfo GetOperatingSystemInfo(OperatingSystems os)
    {
      OperatingSystemInfo result = null;
      lock (SyncRoot)
      {
        Dictionary<OperatingSystems, OperatingSystemInfo> operatingSystems = GetOperatingSystems();
        // Returns null for a member without the attribute, or one whose lookup failed.
        if (operatingSystems.ContainsKey(os))
          result = operatingSystems[os];
      }
      return result;
    }

    /// <summary>
    /// Returns information for the specified <see cref="OperatingSystems"/> member.
    /// </summary>
    /// <param name="os"><see cref="OperatingSystems"/> string for which to get information.</param>
    /// <returns><see cref="OperatingSystemInfo"/> instance containing information for the specified <see cref="OperatingSystems"/> member.</returns>
    public static OperatingSystemInfo GetOperatingSystemInfo(string os)
    {
      OperatingSystemInfo result = null;
      lock (SyncRoot)
      {
        if (String.IsNullOrEmpty(os))
        {
          result = null;
        }
        else
        {
          // The first member in cache order matching any of the six names, ignoring case, is
          // returned. A name shared by several members always gives the earliest one.
          foreach (KeyValuePair<OperatingSystems, OperatingSystemInfo> osInfo in GetOperatingSystems())
          {
            if (
              String.Compare(osInfo.Value.VersionString, os, true) == 0 ||
              String.Compare(osInfo.Value.FriendlyName, os, true) == 0 ||
              String.Compare(osInfo.Value.OperatingSystemEnum.ToString(), os, true) == 0 ||
              String.Compare(osInfo.Value.DisplayName, os, true) == 0 ||
              String.Compare(osInfo.Value.Abbreviation, os, true) == 0 ||
              String.Compare(osInfo.Value.ShortName, os, true) == 0
              )
            {
              result = osInfo.Value;
              break;
            }
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Returns information for the specified platform, version, and product type.
    /// </summary>
    /// <param name="platform"><see cref="System.PlatformID"/> value.</param>
    /// <param name="majorVersion">The major version number.</param>
    /// <param name="minorVersion">The minor version number.</param>
    /// <param name="productType">One of the <see cref="WindowsProductTypes"/> members specifying the product type.</param>
    /// <param name="is64Bit"><c>True</c> if a 64-bit OS.</param>
    /// <returns><see cref="OperatingSystemInfo"/> instance containing information for the specified details.</returns>
    public static OperatingSystemInfo GetOperatingSystemInfo(PlatformID platform, int majorVersion, int? minorVersion, WindowsProductTypes? productType, bool? is64Bit)
    {
      OperatingSystemInfo result = null;
      lock (SyncRoot)
      {
        if (productType != null)
        {
          // A product type of Unknown is matched as Workstation, and a domain controller as
          // Server. This lets those values find the workstation or server entries.
          switch (productType.Value)
          {
            case WindowsProductTypes.Unknown:
              productType = WindowsProductTypes.Workstation;
              break;
            case WindowsProductTypes.DomainController:
              productType = WindowsProductTypes.Server;
              break;
          }
        }
        foreach (KeyValuePair<OperatingSystems, OperatingSystemInfo> osInfo in GetOperatingSystems())
        {
          // A null minor version or product type, on either side, matches anything, and so does a
          // null is64Bit. The first entry in cache order wins. For example, with minorVersion
          // null, any entry with that platform and major version can be returned.
          if (
            osInfo.Value.Platform == platform &&
            osInfo.Value.MajorVersion == majorVersion &&
            !(minorVersion != null && osInfo.Value.MinorVersion != null && osInfo.Value.MinorVersion != minorVersion) &&
            !(productType != null && osInfo.Value.ProductType != null && osInfo.Value.ProductType != productType) &&
            !(is64Bit != null && osInfo.Value.Is64Bit != is64Bit)
            )
          {
            result = osInfo.Value;
            break;
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Returns an array of all <see cref="OperatingSystems"/> member values.
    /// </summary>
    /// <returns>Array of <see cref="OperatingSystems"/> enumeration values.</returns>
    public static OperatingSystems[] GetOperatingSystemEnums()
    {
      lock (SyncRoot)
      {
        // Computed once. The array holds every named value, Unknown and AllOperatingSystems
        // included, and aliased names repeat their value.
        if (_operatingSystemEnums == null)
        {
          List<OperatingSystems> list = new List<OperatingSystems>();
          foreach (OperatingSystems osEnum in Enum.GetValues(typeof(OperatingSystems)))
          {
            list.Add(osEnum);
          }
          _operatingSystemEnums = list.ToArray();
        }
      }
      return _operatingSystemEnums;
    }

    /// <summary>
    /// Returns an array of OperatingSystems member values.
    /// </summary>
    /// <param name="os"><see cref="OperatingSystems"/> value containing the members to return.</param>
    /// <returns>Array of OperatingSystems enumeration values.</returns>
    public static OperatingSystems[] GetOperatingSystemEnums(OperatingSystems? os)
    {
      // Null or Unknown gives null, not an empty array.
      OperatingSystems[] result = null;
      lock (SyncRoot)
      {
        if (!IsNullOrEmpty(os))
        {
          result = GetOperatingSystemEnums(os.Value);
        }
        return result;
      }
    }

    /// <summary>
    /// Returns an array of OperatingSystems member values.
    /// </summary>
    /// <param name="os"><see cref="OperatingSystems"/> value containing the members to return.</param>
    /// <returns>Array of OperatingSystems enumeration values.</returns>
    public static OperatingSystems[] GetOperatingSystemEnums(OperatingSystems os)
    {
      lock (SyncRoot)
      {
        List<OperatingSystems> list = new List<OperatingSystems>();
        OperatingSystems[] osArray = GetOperatingSystemEnums();
        for (int i = 0; i < osArray.Length; i++)
        {
          OperatingSystems osEnum = osArray[i];
          // A member is kept when all its bits are in os. For os 0b0101, this keeps members 0
          // (Unknown), 1, 4 and 5, where such values are defined.
          if ((os & osEnum) == osEnum)
          {
            list.Add(osEnum);
          }
        }
        return list.ToArray();
      }
    }

    /// <summary>
    /// Returns an array of Operating Systems member values matching the specified string.
    /// </summary>
    /// <param name="os">
    /// <see cref="Version"/>-compatible version string.
    /// </param>
    /// <returns>
    /// Array of <see cref="OperatingSystems"/> enumeration values matching the specified string.
    /// </returns>
    public static OperatingSystems[] GetOperatingSystemEnums(string os)
    {
      lock (SyncRoot)
      {
        // Only names that match a member count. Unmatched tokens are ignored, and an empty or null
        // string gives an empty array.
        Dictionary<OperatingSystems, OperatingSystemInfo> dictionary = GetOperatingSystems(os);
        List<OperatingSystems> list = new List<OperatingSystems>();
        foreach (KeyValuePair<OperatingSystems, OperatingSystemInfo> osInfo in dictionary)
        {
          list.Add(osInfo.Key);
        }
        return list.ToArray();
      }
    }

    /// <summary>
    /// Returns the values of the <see cref="OperatingSystems"/> member that matches the specified string.
    /// </summary>
    /// <param name="os">
    /// <see cref="Version"/>-compatible version string.
    /// </param>
    /// <returns>
    /// Combined <see cref="OperatingSystems"/> enumeration values matching the specified string, or <see cref="OperatingSystems.Unknown"/>.
    /// </returns>
    public static OperatingSystems GetOperatingSystemValues(string os)
    {
      lock (SyncRoot)
      {
        Dictionary<OperatingSystems, OperatingSystemInfo> dictionary = GetOperatingSystems(os);
        OperatingSystems result = OperatingSystems.Unknown;
        foreach (KeyValuePair<OperatingSystems, OperatingSystemInfo> osInfo in dictionary)
        {
          // ORs the matched keys. With no match the result stays Unknown.
          result = CombineOperatingSystems(result, osInfo.Key);
        }
        return result;
      }
    }

    /// <summary>
    /// Returns the values of the <see cref="OperatingSystems"/> member that overlaps the specified value.
    /// </summary>
    /// <param name="osBitFlag">
    /// A Nullable bit flag 64-bit signed integer representing the operating systems to use for the match.
    /// </param>
    /// <returns>
    /// Combined <see cref="OperatingSystems"/> enumeration values overlapping the specified value, <see cref="OperatingSystems.Unknown"/>, or <c>null</c> if <paramref name="osBitFlag"/> is <c>null</c>.
    /// </returns>
    public static OperatingSystems? GetOperatingSystemValues(long? osBitFlag)
    {
      // Returns null before taking the lock. A non-null flag with no overlap gives Unknown, not
      // null.
      if (osBitFlag == null)
      {
        return null;
      }
      lock (SyncRoot)
      {
        Dictionary<OperatingSystems, OperatingSystemInfo> dictionary = GetOperatingSystems(osBitFlag);
        OperatingSystems result = OperatingSystems.Unknown;
        foreach (KeyValuePair<OperatingSystems, OperatingSystemInfo> osInfo in dictionary)
        {
          // For flag 0b0110 with supported members 2 and 4, this gives 0b0110. Member 8 is left
          // out.
          result = CombineOperatingSystems(result, osInfo.Key);
        }
        return result;
      }
    }

    /// <summary>
    /// Performs a bitwise Compare operation on two non-empty <see cref="OperatingSystems"/> values.
    /// </summary>
    /// <param name="os1">
    /// One of the <see cref="OperatingSystems"/> enumeration members.
    /// </param>
    /// <param name="os2">
    /// One of the <see cref="OperatingSystems"/> enumeration members.
    /// </param>
    /// <returns>
    /// The matching <see cref="OperatingSystems"/> enumeration values, or <see cref="OperatingSystems.Unknown"/> if either value is <c>null</c> or empty.
    /// </returns>
    public static OperatingSystems CompareOperatingSystems(OperatingSystems? os1, OperatingSystems? os2)
    {
      OperatingSystems result;
      lock (SyncRoot)
      {
        // Null or Unknown on either side gives Unknown, the same as an empty intersection.
        if (IsNullOrEmpty(os1))
        {
          result = OperatingSystems.Unknown;
        }
        else if (IsNullOrEmpty(os2))
        {
          result = OperatingSystems.Unknown;
        }
        else
          result = CompareOperatingSystems(os1.Value, os2.Value);
      }
      return result;
    }

    /// <summary>
    /// Performs a bitwise Compare operation on the specified <see cref="OperatingSystems"/> values.
    /// </summary>
    /// <param name="os1">
    /// One of the <see cref="OperatingSystems"/> enumeration members.
    /// </param>
    /// <param name="os2">
    /// One of the <see cref="OperatingSystems"/> enumeration members.
    /// </param>
    /// <returns>
    /// A matching <see cref="OperatingSystems"/> enumeration values, or <see cref="OperatingSystems.Unknown"/>.
    /// </returns>
    public static OperatingSystems CompareOperatingSystems(OperatingSystems os1, OperatingSystems os2)
    {
      // For example, 0b0110 & 0b0011 gives 0b0010. Disjoint values give Unknown.
      return os1 & os2;
    }

    /// <summary>
    /// Combines two <see cref="OperatingSystems"/> values.
    /// </summary>
    /// <param name="os1">
    /// One of the <see cref="OperatingSystems"/> enumeration members.
    /// </param>
    /// <param name="os2">
    /// One of the <see cref="OperatingSystems"/> enumeration members.
    /// </param>
    /// <returns>
    /// A bitwise combination of the <see cref="OperatingSystems"/> enumeration members.
    /// </returns>
    public static OperatingSystems CombineOperatingSystems(OperatingSystems? os1, OperatingSystems? os2)
    {
      OperatingSystems result;
      lock (SyncRoot)
      {
        // A null or empty side acts as the identity, so only the other value is returned. Two
        // empty sides give Unknown.
        if (IsNullOrEmpty(os1))
        {
          if (IsNullOrEmpty(os2))
            result = OperatingSystems.Unknown;
          else
            result = os2.Value;
        }
        else if (IsNullOrEmpty(os2))
        {
          result = os1.Value;
        }
        else
          result = CombineOperatingSystems(os1.Value, os2.Value);
      }
      return result;
    }

    /// <summary>
    /// Performs a bitwise Or operation on the specified <see cref="OperatingSystems"/> values.
    /// </summary>
    /// <param name="os1">
    /// One of the <see cref="OperatingSystems"/> enumeration members.
    /// </param>
    /// <param name="os2">
    /// One of the <see cref="OperatingSystems"/> enumeration members.
    /// </param>
    /// <returns>
    /// A combined <see cref="OperatingSystems"/> enumeration values.
    /// </returns>
    public static OperatingSystems CombineOperatingSystems(OperatingSystems os1, OperatingSystems os2)
    {
      // For example, 0b0100 | 0b0001 gives 0b0101.
      return os1 | os2;
    }

    /// <summary>
    /// Static constructor for the <see cref="OperatingSystemInfo"/> class.
    /// </summary>
    static OperatingSystemInfo()
    {
      // SyncRoot must exist before any static member locks on it. The static constructor runs
      // before the first static access.
      SyncRoot = new object();
      _allSupportedOperatingSystems = null;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="OperatingSystemInfo"/> class.
    /// </summary>
    /// <param name="bitFlag">A 64-bit bit flag representing the current operating system.</param>
    /// <param name="abbreviation">Operating system abbreviation.</param>
    /// <param name="friendlyName">Display value for the operating system.</param>
    /// <param name="shortName">Short display value for the operating system.</param>
    /// <param name="platform"><see cref="PlatformID"/> enumeration member representing the operating system platform.</param>
    /// <param name="majorVersion">Major version for the operating system.</param>
    /// <param name="minorVersion">Minor version for the operating system.</param>
    /// <param name="productType"><see cref="WindowsProductTypes"/> enumeration member representing the operating system's product type.</param>
    /// <param name="is64Bit">If <c>true</c> the operating system is 64-bit.</param>
    /// <param name="isSupported">If <c>true</c>, the operating systems is supported.</param>
    public OperatingSystemInfo(long bitFlag, string abbreviation, string friendlyName, string shortName, PlatformID platform, int majorVersion, int? minorVersion, WindowsProductTypes? productType, bool is64Bit, bool isSupported)
    {
      _bitFlag = bitFlag;
      _abbreviation = abbreviation;
      _friendlyName = friendlyName;
      // Dots are removed and hyphens become spaces, so "a.b-c" gives "ab c". A null friendly name
      // throws here.
      _displayName = friendlyName.Replace(".", "").Replace("-", " ");
      _shortName = shortName;
      _minorVersion = minorVersion;
      // With no minor version, Version gets 0 while MinorVersion stays null. A negative major or
      // minor version makes Version throw.
      _operatingSystem = new OperatingSystem(platform, new Version(majorVersion, minorVersion.GetValueOrDefault()));
      _productType = productType;
      _is64Bit = is64Bit;
      _isSupported = isSupported;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="OperatingSystemInfo"/> class; the form used on the <see cref="OperatingSystems"/> members,
    /// where an attribute argument cannot be <c>null</c>.
    /// </summary>
    /// <param name="bitFlag">A 64-bit bit flag representing the current operating system.</param>
    /// <param name="abbreviation">Operating system abbreviation.</param>
    /// <param name="friendlyName">Display value for the operating system.</param>
    /// <param name="shortName">Short display value for the operating system.</param>
    /// <param name="platform"><see cref="PlatformID"/> enumeration member representing the operating system platform.</param>
    /// <param name="majorVersion">Major version for the operating system.</param>
    /// <param name="minorVersion">Minor version for the operating system.</param>
    /// <param name="hasMinorVersion">If <c>false</c>, the operating system has no minor version and <paramref name="minorVersion"/> is ignored.</param>
    /// <param name="productType"><see cref="WindowsProductTypes"/> enumeration member representing the operating system's product type.</param>
    /// <param name="hasProductType">If <c>false</c>, the operating system has no product type and <paramref name="productType"/> is ignored.</param>
    /// <param name="is64Bit">If <c>true</c> the operating system is 64-bit.</param>
    /// <param name="isSupported">If <c>true</c>, the operating systems is supported.</param>
    public OperatingSystemInfo(long bitFlag, string abbreviation, string friendlyName, string shortName, PlatformID platform, int majorVersion, int minorVersion, bool hasMinorVersion, WindowsProductTypes productType, bool hasProductType, bool is64Bit, bool isSupported)
      : this(bitFlag, abbreviation, friendlyName, shortName, platform, majorVersion, hasMinorVersion ? minorVersion : (int?)null, hasProductType ? productType : (WindowsProductTypes?)null, is64Bit, isSupported)
    {
    }

    /// <summary>
    /// Gets the bit flag value.
    /// </summary>
    /// <value>A 64-bit bit flag representing the current operating system.</value>
    public long BitFlag
    {
      get { return _bitFlag; }
    }

    /// <summary>
    /// Gets the enumeration member value.
    /// </summary>
    /// <value><see cref="OperatingSystems"/> enumeration value.</value>
    public OperatingSystems OperatingSystemEnum
    {
      // This equals the annotated member only if the attribute's bitFlag is that member's value.
      // The cache keys use the member value, not this property.
      get { return (OperatingSystems)BitFlag; }
    }

    /// <summary>
    /// Gets the operating system abbreviation.
    /// </summary>
    /// <value>Operating system abbreviation.</value>
    public string Abbreviation
    {
      get { return _abbreviation; }
    }

    /// <summary>
    /// Gets the operating system friendly name.
    /// </summary>
    /// <value>Operating system friendly name.</value>
    public string FriendlyName
    {
      get { return _friendlyName; }
    }

    /// <summary>
    /// Gets the operating system short display name.
    /// </summary>
    /// <value>Operating system short display name.</value>
    public string DisplayName
    {
      get { return _displayName; }
    }

    /// <summary>
    /// Gets the operating system short name.
    /// </summary>
    /// <value>Operating system short name.</value>
    public string ShortName
    {
      get { return _shortName; }
    }

    /// <summary>
    /// Gets the platform identifier.
    /// </summary>
    /// <value>Value from the <see cref="PlatformID"/> enumeration representing the operating system platform.</value>
    public PlatformID Platform
    {
      get { return _operatingSystem.Platform; }
    }

    /// <summary>
    /// Gets the version number of the operating system.
    /// </summary>
    /// <value><see cref="Version"/> instance representing the operating system version.</value>
    public Version Version
    {
      get { return _operatingSystem.Version; }
    }

    /// <summary>
    /// Gets the version number of the operating system as a string.
    /// </summary>
    /// <value>String representing the operating system version.</value>
    public string VersionString
    {
      get { return _operatingSystem.VersionString; }
    }

    /// <summary>
    /// Gets the major version of the operating system.
    /// </summary>
    /// <value>Operating system major version.</value>
    public int MajorVersion
    {
      // Taken from the Version built in the constructor, so it always equals the majorVersion
      // argument.
      get { return _operatingSystem.Version.Major; }
    }

    /// <summary>
    /// Gets the minor version of the operating system.
    /// </summary>
    /// <value>Operating system minor version</value>
    public int? MinorVersion
    {
      // Null when no minor version was given, even though Version.Minor is 0 then.
      get { return _minorVersion; }
    }

    /// <summary>
    /// Gets a value indicating the product type.
    /// </summary>
    /// <value><see cref="WindowsProductTypes"/> enumeration value representing the product type of the operating system.</value>
    public WindowsProductTypes? ProductType
    {
      // Null when the entry has no product type. In matching, null acts as a wildcard.
      get { return _productType; }
    }

    /// <summary>
    /// Determines whether the operating system is 64-bit.
    /// </summary>
    /// <value>If <c>true</c>, the operating system is 64-bit.</value>
    public bool Is64Bit
    {
      get { return _is64Bit; }
    }

    /// <summary>
    /// Determines whether the operating system is supported.
    /// </summary>
    /// <value>If <c>true</c>, the operating systems is supported.</value>
    public bool IsSupported
    {
      get { return _isSupported; }
    }

    /// <summary>
    /// Returns a string representing the operating system.
    /// </summary>
    /// <value>String representing the operating system.</value>
    public string FunkyString
    {
      get
      {
        int intPtrSize;
        if (!this.Is64Bit)
        {
          intPtrSize = 4;
        }
        else
          intPtrSize = 8;
        // The two-part Version prints as "6.1", so a 64-bit Win32NT 6.1 entry gives
        // "Win32NT-6.1-8". The last part is the pointer size, 4 or 8.
        return string.Format("{0}-{1}-{2}", this.Platform, this.Version, intPtrSize);
      }
    }

    /// <summary>
    /// Returns a string representing the operating system.
    /// </summary>
    /// <returns>String representing the operating system.</returns>
    public override string ToString()
    {
      // Used where the object is shown as text, for example when names are joined with ",".
      return this.FriendlyName;
    }
  }
}
