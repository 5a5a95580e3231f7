using System.Collections.Generic;

namespace JalbeTra
{
    /// <summary>
    /// A sealed string dictionary keyed by UserMetadataKey. Add on an existing key throws, but the
    /// indexer overwrites.
    /// </summary>
    public sealed class UserMetadata : Dictionary<UserMetadataKey, string> 
    {
    

    }

    public enum UserMetadataKey
    {
        CustomerCode = 0,
        IsCustomerCodeAssociated = 1

    }
}
