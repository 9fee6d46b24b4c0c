using System.Runtime.Serialization;

namespace VALTETIA.CustomConfiguration
{
    /// <summary>
    /// An item of the custom configuration file: it writes its own fields into the
    /// SerializationInfo and reads (and validates) them back.
    /// </summary>
    public interface ISerializedConfigurationItem
    {
        void Serialize(SerializationInfo info);
        void Deserialize(SerializationInfo info);
    }
}
