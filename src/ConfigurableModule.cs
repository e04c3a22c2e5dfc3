using com.garrarel.conman.convention.configuration;
using UnityEngine;

/// <typeparam name="T">Type of the module</typeparam>
/// <typeparam name="C">Configuration of the module.   If the module has no configuration we can use RawConfiguration.</typeparam>
public abstract class ConfigurableModule<T, C> : AbstractModule<T>
	where T : ConfigurableModule<T, C>
	where C : AbstractModuleConfiguration
{
	[SerializeField]
	protected C m_ConfigurationOverride;

	/// <summary>
	/// The serialized override applies only in a debug environment and only when it is assigned.
	/// </summary>
	protected bool IsConfigurationOverride
	{
		get { return (EnvironmentUtil.IsDebugEnvironment && m_ConfigurationOverride != null); }
	}
}
