using System;

namespace allalor.common.typeregistry
{
    /// <summary>
    /// Names the remote (serialized) class a type stands for; TypeRegistry maps that alias to the type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, Inherited = false)]
    public sealed class RemoteClassAttribute : Attribute
    {
        public string alias { get; set; }
    }
}
