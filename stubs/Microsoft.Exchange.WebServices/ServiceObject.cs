// Stand-in for the EWS Managed API (Microsoft.Exchange.WebServices) over the local mailbox store: ServiceObject,
// the base of folders and items. Its property bag holds the values read from the store's files; a property is
// readable once a Bind, FindItems/FindFolders or Load has brought it in (MimeContent and the extended properties
// only when the property set names them, as with the real service).
using System;
using System.Collections.Generic;

namespace Microsoft.Exchange.WebServices.Data
{
    public abstract partial class ServiceObject
    {
        #region Fields

        /// <summary>Every value the store holds for this object, by property key.</summary>
        internal Dictionary<string, object> m_objBag = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The keys that have been loaded (readable through the properties).</summary>
        internal HashSet<string> m_objLoaded = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        internal ExchangeService m_objService;

        #endregion

        internal ServiceObject(ExchangeService p_objService)
        {
            m_objService = p_objService;
        }

        public ExchangeService Service { get { return m_objService; } }

        /// <summary>Nothing is ever changed locally by the callers, so no object is dirty.</summary>
        public bool IsDirty { get { return false; } }

        public object this[PropertyDefinitionBase propertyDefinition]
        {
            get
            {
                object l_objValue;
                if (!TryGetProperty(propertyDefinition, out l_objValue))
                    throw new ServiceObjectPropertyException("This property was requested, but it wasn't returned by the server.", propertyDefinition);
                return l_objValue;
            }
        }

        public void Load()
        {
            Load(PropertySet.FirstClassProperties);
        }

        public void Load(PropertySet propertySet)
        {
            Reload(propertySet ?? PropertySet.FirstClassProperties);
        }

        /// <summary>Re-reads the object from the store and marks the properties of the set as loaded.</summary>
        internal abstract void Reload(PropertySet p_objPropertySet);

        internal void MarkLoaded(PropertySet p_objPropertySet)
        {
            bool l_blFirstClass = p_objPropertySet.BasePropertySet == BasePropertySet.FirstClassProperties;
            bool l_blExtended = p_objPropertySet.ContainsKey(ServiceObjectSchema.ExtendedProperties.Key);
            foreach (string l_strKey in m_objBag.Keys)
            {
                if (l_strKey.Contains(":") || l_strKey.StartsWith("0x"))
                {
                    if (l_blExtended || p_objPropertySet.ContainsKey(l_strKey))
                        m_objLoaded.Add(l_strKey);
                }
                else if (p_objPropertySet.ContainsKey(l_strKey) || (l_blFirstClass && !IsOnDemand(l_strKey)))
                    m_objLoaded.Add(l_strKey);
            }
            foreach (PropertyDefinitionBase l_objProperty in p_objPropertySet)
                m_objLoaded.Add(l_objProperty.Key);
            m_objLoaded.Add(ItemSchema.Id.Key);
            m_objLoaded.Add(FolderSchema.Id.Key);
        }

        private static bool IsOnDemand(string p_strKey)
        {
            return p_strKey.Equals(ItemSchema.MimeContent.Key, StringComparison.OrdinalIgnoreCase)
                || p_strKey.Equals(ItemSchema.TextBody.Key, StringComparison.OrdinalIgnoreCase)
                || p_strKey.Equals(ItemSchema.NormalizedBody.Key, StringComparison.OrdinalIgnoreCase);
        }

        internal bool IsLoaded(PropertyDefinitionBase p_objProperty)
        {
            if (p_objProperty is ExtendedPropertyDefinition)
                return m_objLoaded.Contains(ServiceObjectSchema.ExtendedProperties.Key) || m_objLoaded.Contains(p_objProperty.Key);
            return m_objLoaded.Contains(p_objProperty.Key);
        }

        /// <summary>The raw value of a property, loaded or not (for search filters, which the server evaluates).</summary>
        internal object RawValue(PropertyDefinitionBase p_objProperty)
        {
            object l_objValue;
            m_objBag.TryGetValue(p_objProperty.Key, out l_objValue);
            return l_objValue;
        }

        /// <summary>Reads a typed property: it must have been loaded.</summary>
        internal T Get<T>(PropertyDefinition p_objProperty)
        {
            if (!IsLoaded(p_objProperty))
                throw new ServiceObjectPropertyException("You must load or assign this property before you can read its value.", p_objProperty);
            object l_objValue;
            if (m_objBag.TryGetValue(p_objProperty.Key, out l_objValue) && l_objValue is T)
                return (T)l_objValue;
            return default(T);
        }

        internal void Set(PropertyDefinition p_objProperty, object p_objValue)
        {
            m_objBag[p_objProperty.Key] = p_objValue;
            m_objLoaded.Add(p_objProperty.Key);
        }

        public bool TryGetProperty(PropertyDefinitionBase propertyDefinition, out object propertyValue)
        {
            propertyValue = null;
            if (propertyDefinition == null || !IsLoaded(propertyDefinition))
                return false;
            object l_objValue;
            if (!m_objBag.TryGetValue(propertyDefinition.Key, out l_objValue) || l_objValue == null)
                return false;
            propertyValue = l_objValue;
            return true;
        }

        public bool TryGetProperty<T>(PropertyDefinitionBase propertyDefinition, out T propertyValue)
        {
            object l_objValue;
            propertyValue = default(T);
            if (!TryGetProperty(propertyDefinition, out l_objValue))
                return false;
            if (l_objValue is T)
            {
                propertyValue = (T)l_objValue;
                return true;
            }
            try
            {
                propertyValue = (T)Convert.ChangeType(l_objValue, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
