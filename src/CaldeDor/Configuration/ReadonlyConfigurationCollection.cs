using System.Configuration;

namespace CaldeDor.Configuration
{
	/// <summary>
	/// A base configuration collection
	/// </summary>
	public class ReadonlyConfigurationCollection<T> : ConfigurationElementCollection
		where T : NamedConfigurationElement, new()
	{
		/// <summary>
		/// When overridden in a derived class, creates a new 
		/// <see cref="T:System.Configuration.ConfigurationElement"/>.
		/// </summary>
		/// <returns>
		/// A newly created <see cref="T:System.Configuration.ConfigurationElement"/>.
		/// </returns>
		protected override ConfigurationElement CreateNewElement()
		{
			return new T();
		}

		/// <summary>
		/// Gets the element key for a specified configuration element when overridden in a derived class.
		/// </summary>
		/// <param name="element">The <see cref="T:System.Configuration.ConfigurationElement"/> to return the key for.</param>
		/// <returns>
		/// An <see cref="T:System.Object"/> that acts as the key for the specified 
		/// <see cref="T:System.Configuration.ConfigurationElement"/>.
		/// </returns>
		protected override object GetElementKey(ConfigurationElement element)
		{
			return ((T)element).Name;
		}

		/// <summary>
		/// Gets the <typeparamref name="T"/> at the specified index.
		/// </summary>
		public T this[int index]
		{
			get { return BaseGet(index) as T; }
		}

		/// <summary>
		/// Gets the <typeparamref name="T"/> with the specified name.
		/// </summary>
		public new T this[string name]
		{
			get { return BaseGet(name) as T; }
		}
	}
}
