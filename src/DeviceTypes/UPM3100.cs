namespace WintoolNET209.DeviceTypes
{
    internal partial class UPM3100
    {
        /// <summary>
        /// Empty parameterless constructor, so this pump type needs no arguments to create.
        /// </summary>
        public UPM3100()
        {
        }
    }
}
