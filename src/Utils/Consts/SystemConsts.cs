/*
 * Exposes Unity's SystemInfo device model and device name as static properties, read on each
 * access.
 */
using UnityEngine;

namespace Utils.Consts
{
    public static class SystemConsts
    {
        public static string DeviceModel
        {
            get { return SystemInfo.deviceModel; }
        }
        public static string DeviceName
        {
            get { return SystemInfo.deviceName; }
        }
    }
}
