// Stand-in for System.DirectoryServices, .ActiveDirectory and .AccountManagement, written for this project: not
// Microsoft's code. This file holds the LDAP search filters (RFC 4515) that DirectorySearcher runs on the directory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Principal;
using System.Text;

namespace System.DirectoryServices.StandIn
{
    /// <summary>
    /// A search filter: (&amp;...), (|...), (!...), presence (attr=*), equality (attr=value) and substrings
    /// (attr=*part*part), with \XX escapes. Values compare without regard to case; objectSid takes the SID's bytes
    /// or its text (S-1-5-...), objectGUID its bytes; DN-valued attributes compare their text.
    /// </summary>
    internal abstract class LdapFilter
    {
        internal abstract bool Matches(DirectoryObject obj);

        internal static LdapFilter Parse(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                text = "(objectClass=*)";
            }

            text = text.Trim();
            if (!text.StartsWith("(", StringComparison.Ordinal))
            {
                text = "(" + text + ")";
            }

            int position = 0;
            LdapFilter filter = ParseFilter(text, ref position);
            if (position != text.Length)
            {
                throw Invalid(text);
            }

            return filter;
        }

        private static ArgumentException Invalid(string text)
        {
            return new ArgumentException(string.Format("The {0} search filter is invalid.", text));
        }

        private static LdapFilter ParseFilter(string text, ref int position)
        {
            if (position >= text.Length || text[position] != '(')
            {
                throw Invalid(text);
            }

            position++;
            LdapFilter filter;
            switch (position < text.Length ? text[position] : ')')
            {
                case '&':
                case '|':
                    bool all = text[position] == '&';
                    position++;
                    List<LdapFilter> parts = new List<LdapFilter>();
                    while (position < text.Length && text[position] == '(')
                    {
                        parts.Add(ParseFilter(text, ref position));
                    }

                    filter = new Composite(all, parts);
                    break;
                case '!':
                    position++;
                    filter = new Not(ParseFilter(text, ref position));
                    break;
                default:
                    int end = text.IndexOf(')', position);
                    int equals = text.IndexOf('=', position);
                    if (end < 0 || equals < 0 || equals > end || equals == position)
                    {
                        throw Invalid(text);
                    }

                    string attribute = text.Substring(position, equals - position);
                    if (attribute.EndsWith("~", StringComparison.Ordinal))
                    {
                        attribute = attribute.Substring(0, attribute.Length - 1);
                    }

                    // An attribute part ending in '<' or '>' (the >= and <= filters of RFC 4515)
                    // or holding ':' (extensible match) makes this stub throw as if the filter
                    // were invalid, while RFC 4515 defines all three filter types.
                    if (attribute.IndexOfAny(new[] { '(', '<', '>', ':', ' ' }) >= 0)
                    {
                        throw Invalid(text);
                    }

                    filter = new Item(attribute, text.Substring(equals + 1, end - equals - 1));
                    position = end;
                    break;
            }

            if (position >= text.Length || text[position] != ')')
            {
                throw Invalid(text);
            }

            position++;
            return filter;
        }

        private sealed class Composite : LdapFilter
        {
            private readonly bool all;
            private readonly List<LdapFilter> parts;

            internal Composite(bool all, List<LdapFilter> parts)
            {
                this.all = all;
                this.parts = parts;
            }

            internal override bool Matches(DirectoryObject obj)
            {
                return all ? parts.All(p => p.Matches(obj)) : parts.Any(p => p.Matches(obj));
            }
        }

        private sealed class Not : LdapFilter
        {
            private readonly LdapFilter inner;

            internal Not(LdapFilter inner)
            {
                this.inner = inner;
            }

            internal override bool Matches(DirectoryObject obj)
            {
                return !inner.Matches(obj);
            }
        }

        private sealed class Item : LdapFilter
        {
            private readonly string attribute;
            private readonly bool presence;
            private readonly List<byte[]> segments = new List<byte[]>();

            internal Item(string attribute, string value)
            {
                this.attribute = attribute;
                presence = value == "*";
                if (!presence)
                {
                    foreach (string segment in value.Split('*'))
                    {
                        segments.Add(Unescape(segment));
                    }
                }
            }

            internal override bool Matches(DirectoryObject obj)
            {
                List<object> values = obj.Read(attribute);
                if (presence)
                {
                    return values.Count > 0;
                }

                return values.Any(MatchesValue);
            }

            private bool MatchesValue(object value)
            {
                byte[] bytes = value as byte[];
                if (bytes != null)
                {
                    byte[] wanted = segments.Count == 1 ? segments[0] : null;
                    string text = wanted == null ? null : Encoding.UTF8.GetString(wanted);
                    if (text != null && attribute.Equals("objectSid", StringComparison.OrdinalIgnoreCase)
                        && text.StartsWith("S-", StringComparison.OrdinalIgnoreCase))
                    {
                        try
                        {
                            return new SecurityIdentifier(bytes, 0) == new SecurityIdentifier(text);
                        }
                        catch (ArgumentException)
                        {
                            return false;
                        }
                    }

                    return wanted != null && wanted.SequenceEqual(bytes);
                }

                string valueText = Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty;
                List<string> parts = segments.Select(s => Encoding.UTF8.GetString(s)).ToList();
                if (parts.Count == 1)
                {
                    return valueText.Equals(parts[0], StringComparison.OrdinalIgnoreCase);
                }

                // attr=first*middle*...*last: the value starts with first, holds the middles in order and ends with last.
                if (!valueText.StartsWith(parts[0], StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }

                int at = parts[0].Length;
                for (int i = 1; i < parts.Count - 1; i++)
                {
                    int found = valueText.IndexOf(parts[i], at, StringComparison.OrdinalIgnoreCase);
                    if (found < 0)
                    {
                        return false;
                    }

                    at = found + parts[i].Length;
                }

                string last = parts[parts.Count - 1];
                return valueText.Length - at >= last.Length && valueText.EndsWith(last, StringComparison.OrdinalIgnoreCase);
            }

            private static byte[] Unescape(string segment)
            {
                List<byte> bytes = new List<byte>();
                for (int i = 0; i < segment.Length; i++)
                {
                    if (segment[i] == '\\' && IsHex(segment, i + 1))
                    {
                        bytes.Add(byte.Parse(segment.Substring(i + 1, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                        i += 2;
                    }
                    else
                    {
                        bytes.AddRange(Encoding.UTF8.GetBytes(segment[i].ToString()));
                    }
                }

                return bytes.ToArray();
            }

            private static bool IsHex(string text, int index)
            {
                return index + 1 < text.Length && Uri.IsHexDigit(text[index]) && Uri.IsHexDigit(text[index + 1]);
            }
        }
    }
}
