using System;
using System.Runtime.InteropServices;

namespace velriBex
{
    /// <summary>
    /// COM event sink of LaserDevicesForm; each method carries the name of one of its events.
    /// </summary>
    [Guid("6E2B5C1A-3F4D-4E8B-9A71-2C5D8F0B4A63")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComVisible(true)]
    public interface CallBackEventInterface
    {
        [DispId(1)]
        void LaserConnectionChanged(bool connected);
        [DispId(2)]
        void LaserValueReceived(double value);
        [DispId(3)]
        void LaserKeyPressed(int keyCode, string portName);
    }

    [ComVisible(false)]
    public delegate void OnConnectionChangedHandler(bool connected);
    [ComVisible(false)]
    public delegate void OnValueReceivedHandler(double value);
    [ComVisible(false)]
    public delegate void OnKeyPressedHandler(int keyCode, string portName);
}
