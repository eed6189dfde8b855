namespace Siemens.Welrator.Hmi.RDA.RDAWindows.Forms
{
    /// <summary>
    /// What the device dialog does with its device.
    /// </summary>
    public enum DeviceOperateType
    {
        Create,
        Update,
    }
}
