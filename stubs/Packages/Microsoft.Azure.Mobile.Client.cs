// Stand-in for the Azure Mobile Client's [Version] attribute (Microsoft.Azure.Mobile.Client), used by
// Models/BaseModel.cs to mark the concurrency version column.
using System;

namespace Microsoft.WindowsAzure.MobileServices
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class VersionAttribute : Attribute
    {
    }
}
