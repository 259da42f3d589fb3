/*
 * Helpers for picking a property by name while telling apart a component's own properties from
 * properties supplied by an extender provider. A provider counts only when it is a component with
 * a named site, so sited and unsited providers behave differently.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace HMI
{
    public static class PropertyHelper
    {
        /// <summary>
        /// Returns null for ordinary properties and for providers that are not components or have
        /// no named site. Such properties then compare equal to a null provider in GetProperty.
        /// </summary>
        public static IComponent GetProvider(this MemberDescriptor property)
        {
            var extenderProvidedAttr = property.Attributes [typeof (ExtenderProvidedPropertyAttribute)] as ExtenderProvidedPropertyAttribute;
            if (extenderProvidedAttr == null || extenderProvidedAttr.IsDefaultAttribute())
                return null;
            var provider = extenderProvidedAttr.Provider as IComponent;
            if (provider == null || provider.Site == null || String.IsNullOrEmpty (provider.Site.Name))
                return null;
            return provider;
        }

        /// <summary>
        /// Both name and provider must match, so a null provider picks the component's own property
        /// even when an extender adds one with the same name.
        /// </summary>
        public static PropertyDescriptor GetProperty(this PropertyDescriptorCollection properties, string name, IComponent provider)
        {
            foreach (PropertyDescriptor p in properties)
            {
                if (p.Name == name && p.GetProvider() == provider)
                    return p;
            }
            return null;
        }

        public static PropertyDescriptor GetProperty(object component, string name, IComponent provider)
        {
            return GetProperty(TypeDescriptor.GetProperties(component), name, provider);
        }

        /// <summary>
        /// Searches the provider's attributes for the ProvidePropertyAttribute that declares the
        /// named extended property, returning null if none matches.
        /// </summary>
        public static ProvidePropertyAttribute GetProvideProperty(IComponent provider, string propertyName)
        {
            foreach (var attr in TypeDescriptor.GetAttributes(provider))
            {
                var provideProperty = attr as ProvidePropertyAttribute;
                if (provideProperty != null && provideProperty.PropertyName == propertyName)
                    return provideProperty;
            }
            return null;
        }
    }
}
