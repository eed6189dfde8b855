namespace DeviceSetup
{
    /// <summary>
    /// Enables or disables a device of the module's driver class, found by its location or, failing
    /// that, by its driver service; the work is done by SetupApi.
    /// </summary>
    public class DeviceStateChanger
    {
        private SetupApi setupApi = new SetupApi();

        // state: 1 enables the device, 2 disables it
        public bool ChangeState(System.Guid classGuid, string location, string serviceName, uint state, ref bool reboot)
        {
            return setupApi.ProcessDeviceByHWIdRegistry(classGuid, location, serviceName, state, ref reboot);
        }
    }
}
