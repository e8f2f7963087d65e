using System.Configuration;

namespace CaldeDor.Configuration
{
	/// <summary>
	/// Class that represents a Named API EndPoint
	/// </summary>
	public class NamedConfigurationElement : ConfigurationElement
	{
		/// <summary>
		/// The name of the <see cref="Name"/> attribute
		/// </summary>
		protected internal const string StringName = "name";

		/// <summary>
		/// Gets the name of the end point.
		/// </summary>
		/// <value>The name.</value>
		[ConfigurationProperty(StringName, IsKey = true, IsRequired = true)]
		public string Name { get { return base[StringName].ToString(); } }
	}
}
