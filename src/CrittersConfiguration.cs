/*
 * Empty module configuration that only inherits from AbstractModuleConfiguration.
 */
using BelmeZa;
using UnityEngine;

public class CrittersConfiguration : AbstractModuleConfiguration
{
}
