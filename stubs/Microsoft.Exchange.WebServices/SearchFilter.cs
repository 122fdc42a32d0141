// Stand-in for the EWS Managed API (Microsoft.Exchange.WebServices) over the local mailbox store: search filters.
// The stand-in evaluates them itself against the values read from the store's files, as the server would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Microsoft.Exchange.WebServices.Data
{
    public enum LogicalOperator { And, Or }
    public enum ContainmentMode { FullString, Prefixed, Substring, PrefixOnWords, ExactPhrase }
    public enum ComparisonMode { Exact, IgnoreCase, IgnoreNonSpacingCharacters, Loose, IgnoreCaseAndNonSpacingCharacters, LooseAndIgnoreCase, LooseAndIgnoreNonSpace, LooseAndIgnoreCaseAndIgnoreNonSpace }

    public abstract partial class SearchFilter
    {
        /// <summary>Whether an object of the store passes this filter.</summary>
        internal abstract bool Matches(ServiceObject p_objObject);

        #region Comparison

        /// <summary>Compares the property value with the filter's value: dates, numbers, booleans, enums or strings.</summary>
        internal static int? Compare(object p_objProperty, object p_objValue)
        {
            if (p_objProperty == null || p_objValue == null)
                return null;
            if (p_objProperty is DateTime)
            {
                DateTime l_objValue;
                if (p_objValue is DateTime)
                    l_objValue = (DateTime)p_objValue;
                else if (!DateTime.TryParse(p_objValue.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out l_objValue))
                    return null;
                return ((DateTime)p_objProperty).ToUniversalTime().CompareTo(l_objValue.ToUniversalTime());
            }
            if (p_objProperty is int || p_objProperty is long || p_objProperty is double)
            {
                double l_dValue;
                if (!double.TryParse(Convert.ToString(p_objValue, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out l_dValue))
                    return null;
                return Convert.ToDouble(p_objProperty, CultureInfo.InvariantCulture).CompareTo(l_dValue);
            }
            if (p_objProperty is bool)
            {
                bool l_blValue;
                if (!bool.TryParse(p_objValue.ToString(), out l_blValue))
                    return null;
                return ((bool)p_objProperty).CompareTo(l_blValue);
            }
            return string.Compare(PropertyText(p_objProperty), PropertyText(p_objValue), StringComparison.OrdinalIgnoreCase);
        }

        internal static string PropertyText(object p_objValue)
        {
            if (p_objValue == null)
                return null;
            if (p_objValue is MessageBody)
                return ((MessageBody)p_objValue).Text;
            if (p_objValue is EmailAddress)
                return ((EmailAddress)p_objValue).Address;
            return Convert.ToString(p_objValue, CultureInfo.InvariantCulture);
        }

        #endregion

        #region Filter kinds

        public abstract partial class PropertyBasedFilter : SearchFilter
        {
            internal PropertyBasedFilter() { }
            internal PropertyBasedFilter(PropertyDefinitionBase propertyDefinition) { PropertyDefinition = propertyDefinition; }
            public PropertyDefinitionBase PropertyDefinition { get; set; }
        }

        public abstract partial class RelationalFilter : PropertyBasedFilter
        {
            internal RelationalFilter() { }
            internal RelationalFilter(PropertyDefinitionBase propertyDefinition, object value) : base(propertyDefinition) { Value = value; }
            public object Value { get; set; }
            /// <summary>
            /// Value and OtherPropertyDefinition are independent in this stub, and CompareWith uses
            /// the other property whenever it is set, even if Value was assigned later; in the
            /// library, setting either one clears the other.
            /// </summary>
            public PropertyDefinitionBase OtherPropertyDefinition { get; set; }

            internal int? CompareWith(ServiceObject p_objObject)
            {
                object l_objOther = OtherPropertyDefinition != null ? p_objObject.RawValue(OtherPropertyDefinition) : Value;
                return Compare(p_objObject.RawValue(PropertyDefinition), l_objOther);
            }
        }

        public sealed partial class IsEqualTo : RelationalFilter
        {
            public IsEqualTo() { }
            public IsEqualTo(PropertyDefinitionBase propertyDefinition, object value) : base(propertyDefinition, value) { }
            internal override bool Matches(ServiceObject p_objObject) { int? r = CompareWith(p_objObject); return r.HasValue && r.Value == 0; }
        }

        public sealed partial class IsNotEqualTo : RelationalFilter
        {
            public IsNotEqualTo() { }
            public IsNotEqualTo(PropertyDefinitionBase propertyDefinition, object value) : base(propertyDefinition, value) { }
            internal override bool Matches(ServiceObject p_objObject) { int? r = CompareWith(p_objObject); return !r.HasValue || r.Value != 0; }
        }

        public sealed partial class IsGreaterThan : RelationalFilter
        {
            public IsGreaterThan() { }
            public IsGreaterThan(PropertyDefinitionBase propertyDefinition, object value) : base(propertyDefinition, value) { }
            internal override bool Matches(ServiceObject p_objObject) { int? r = CompareWith(p_objObject); return r.HasValue && r.Value > 0; }
        }

        public sealed partial class IsGreaterThanOrEqualTo : RelationalFilter
        {
            public IsGreaterThanOrEqualTo() { }
            public IsGreaterThanOrEqualTo(PropertyDefinitionBase propertyDefinition, object value) : base(propertyDefinition, value) { }
            internal override bool Matches(ServiceObject p_objObject) { int? r = CompareWith(p_objObject); return r.HasValue && r.Value >= 0; }
        }

        public sealed partial class IsLessThan : RelationalFilter
        {
            public IsLessThan() { }
            public IsLessThan(PropertyDefinitionBase propertyDefinition, object value) : base(propertyDefinition, value) { }
            internal override bool Matches(ServiceObject p_objObject) { int? r = CompareWith(p_objObject); return r.HasValue && r.Value < 0; }
        }

        public sealed partial class IsLessThanOrEqualTo : RelationalFilter
        {
            public IsLessThanOrEqualTo() { }
            public IsLessThanOrEqualTo(PropertyDefinitionBase propertyDefinition, object value) : base(propertyDefinition, value) { }
            internal override bool Matches(ServiceObject p_objObject) { int? r = CompareWith(p_objObject); return r.HasValue && r.Value <= 0; }
        }

        public sealed partial class Exists : PropertyBasedFilter
        {
            public Exists() { }
            public Exists(PropertyDefinitionBase propertyDefinition) : base(propertyDefinition) { }
            internal override bool Matches(ServiceObject p_objObject) { return p_objObject.RawValue(PropertyDefinition) != null; }
        }

        public sealed partial class ContainsSubstring : PropertyBasedFilter
        {
            public ContainsSubstring() { }
            public ContainsSubstring(PropertyDefinitionBase propertyDefinition, string value) : this(propertyDefinition, value, ContainmentMode.Substring, ComparisonMode.IgnoreCase) { }
            public ContainsSubstring(PropertyDefinitionBase propertyDefinition, string value, ContainmentMode containmentMode, ComparisonMode comparisonMode)
                : base(propertyDefinition)
            {
                Value = value;
                ContainmentMode = containmentMode;
                ComparisonMode = comparisonMode;
            }

            public string Value { get; set; }
            public ContainmentMode ContainmentMode { get; set; }
            public ComparisonMode ComparisonMode { get; set; }

            internal override bool Matches(ServiceObject p_objObject)
            {
                object l_objRaw = p_objObject.RawValue(PropertyDefinition);
                IEnumerable<string> l_objTexts = l_objRaw is IEnumerable && !(l_objRaw is string)
                    ? ((IEnumerable)l_objRaw).Cast<object>().Select(PropertyText)
                    : new[] { PropertyText(l_objRaw) };
                // Only Exact keeps case here. Every other mode, including
                // IgnoreNonSpacingCharacters and the Loose modes, becomes ordinal case-insensitive
                // matching, so non-spacing characters are never ignored, whereas on Exchange these
                // modes change how the server compares the text.
                StringComparison l_objComparison = ComparisonMode == ComparisonMode.Exact ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
                foreach (string l_strText in l_objTexts)
                {
                    if (l_strText == null || Value == null)
                        continue;
                    switch (ContainmentMode)
                    {
                        case ContainmentMode.FullString: if (string.Equals(l_strText, Value, l_objComparison)) return true; break;
                        case ContainmentMode.Prefixed: if (l_strText.StartsWith(Value, l_objComparison)) return true; break;
                        case ContainmentMode.PrefixOnWords:
                            if (l_strText.Split(' ', '\t', '\r', '\n').Any(w => w.StartsWith(Value, l_objComparison))) return true; break;
                        default: if (l_strText.IndexOf(Value, l_objComparison) >= 0) return true; break;
                    }
                }
                return false;
            }
        }

        public sealed partial class Not : SearchFilter
        {
            public Not() { }
            public Not(SearchFilter searchFilter) { SearchFilter = searchFilter; }
            public SearchFilter SearchFilter { get; set; }
            internal override bool Matches(ServiceObject p_objObject) { return SearchFilter == null || !SearchFilter.Matches(p_objObject); }
        }

        public sealed partial class SearchFilterCollection : SearchFilter, IEnumerable<SearchFilter>
        {
            private readonly List<SearchFilter> m_objFilters = new List<SearchFilter>();

            public SearchFilterCollection() : this(LogicalOperator.And) { }

            public SearchFilterCollection(LogicalOperator logicalOperator)
            {
                LogicalOperator = logicalOperator;
            }

            public SearchFilterCollection(LogicalOperator logicalOperator, params SearchFilter[] searchFilters)
                : this(logicalOperator, (IEnumerable<SearchFilter>)searchFilters)
            {
            }

            public SearchFilterCollection(LogicalOperator logicalOperator, IEnumerable<SearchFilter> searchFilters)
                : this(logicalOperator)
            {
                if (searchFilters != null)
                    m_objFilters.AddRange(searchFilters);
            }

            public LogicalOperator LogicalOperator { get; set; }
            public int Count { get { return m_objFilters.Count; } }
            public SearchFilter this[int index] { get { return m_objFilters[index]; } set { m_objFilters[index] = value; } }

            public void Add(SearchFilter searchFilter)
            {
                if (searchFilter == null)
                    throw new ArgumentNullException("searchFilter");
                m_objFilters.Add(searchFilter);
            }

            public void AddRange(IEnumerable<SearchFilter> searchFilters)
            {
                foreach (SearchFilter l_objFilter in searchFilters)
                    Add(l_objFilter);
            }

            public void Clear() { m_objFilters.Clear(); }
            public bool Contains(SearchFilter searchFilter) { return m_objFilters.Contains(searchFilter); }
            public void Remove(SearchFilter searchFilter) { m_objFilters.Remove(searchFilter); }

            public IEnumerator<SearchFilter> GetEnumerator() { return m_objFilters.GetEnumerator(); }
            IEnumerator IEnumerable.GetEnumerator() { return m_objFilters.GetEnumerator(); }

            internal override bool Matches(ServiceObject p_objObject)
            {
                if (m_objFilters.Count == 0)
                    return true;
                return LogicalOperator == LogicalOperator.And
                    ? m_objFilters.All(f => f.Matches(p_objObject))
                    : m_objFilters.Any(f => f.Matches(p_objObject));
            }
        }

        #endregion
    }
}
