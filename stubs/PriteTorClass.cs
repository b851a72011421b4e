// Stand-in for QuaviMex.PriteTorClass, the COM class (CLSID 089B6FF8-D7F0-4af5-9E8F-D5E697795588, IID of IPriteTor
// FD73503F-FB8E-4b44-8D4C-AA676D7E9774) through which every client reaches the hardware server IxmeRel.PriteTor that
// the IxmeRel service hosts (DCOM on Windows). Mono has no COM activation, so this class forwards every call to the one
// PriteTor the IxmeRel service publishes over .NET Remoting (IpcChannel, port named after the service). Calls go one
// at a time, as through a COM apartment: Mono's remoting proxy has crashed on first calls made from two threads at once.
using System;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;

namespace QuaviMex
{
    public class PriteTorClass : IPriteTor
    {
        /// <summary>Where IxmeRel.Service publishes the server: ipc://&lt;service name&gt;/&lt;class name&gt;.</summary>
        public const string ServerUrl = "ipc://IxmeRel/PriteTor";
        private static readonly object sync = new object();
        private static IpcClientChannel channel = null;
        private readonly IPriteTor server;

        public PriteTorClass()
        {
            lock (sync)
            {
                if (channel == null)
                {
                    channel = new IpcClientChannel();
                    ChannelServices.RegisterChannel(channel, false);
                }
            }
            server = (IPriteTor)Activator.GetObject(typeof(IPriteTor), ServerUrl);
        }

        public void getPlatform(out BT_NAS_PLATFORM _platform) { lock (sync) server.getPlatform(out _platform); }
        public bool getProductID(out string _id) { lock (sync) return server.getProductID(out _id); }
        public bool getModelName(out string _name) { lock (sync) return server.getModelName(out _name); }
        public bool getMaxHdd(out int _num) { lock (sync) return server.getMaxHdd(out _num); }
        public bool getNumberOfFan(out int _num) { lock (sync) return server.getNumberOfFan(out _num); }
        public bool getMaxDriveTemperature(out int _temp) { lock (sync) return server.getMaxDriveTemperature(out _temp); }
        public bool getMaxCpuTemperature(out int _temp) { lock (sync) return server.getMaxCpuTemperature(out _temp); }
        public bool getTemperatureInformation(out string _strTi) { lock (sync) return server.getTemperatureInformation(out _strTi); }
        public bool getMinFanSpeed(out UInt32 _speed) { lock (sync) return server.getMinFanSpeed(out _speed); }
        public bool getFanInformation(out string _strFi) { lock (sync) return server.getFanInformation(out _strFi); }
        public bool getFanSpeed(out string _strFs) { lock (sync) return server.getFanSpeed(out _strFs); }
        public bool setFanSpeed(BT_FAN_SPEED _fan_speed) { lock (sync) return server.setFanSpeed(_fan_speed); }
        public bool isFanSetStop(out bool _stop) { lock (sync) return server.isFanSetStop(out _stop); }
        public bool getPsuStatus(out BT_PSU_STATUS _state) { lock (sync) return server.getPsuStatus(out _state); }
        public bool getHddInformation(out string _strHi) { lock (sync) return server.getHddInformation(out _strHi); }
        public bool getPDInformation(out string _strPdi) { lock (sync) return server.getPDInformation(out _strPdi); }
        public bool getLDInformation(out string _strLdi) { lock (sync) return server.getLDInformation(out _strLdi); }
        public bool getPowerButtonStatus(out BT_BUTTON_STATUS pwr_btn_status) { lock (sync) return server.getPowerButtonStatus(out pwr_btn_status); }
        public bool getCMOSInformation(out string _strCi) { lock (sync) return server.getCMOSInformation(out _strCi); }
        public bool setCMOSACPower(BT_CMOS_ACPOWER _power) { lock (sync) return server.setCMOSACPower(_power); }
        public bool setDebugMode(Boolean onoff) { lock (sync) return server.setDebugMode(onoff); }
        public bool execMiconapl(string _arg) { lock (sync) return server.execMiconapl(_arg); }
        public bool initializeSerialPort() { lock (sync) return server.initializeSerialPort(); }
        public bool bootEnd() { lock (sync) return server.bootEnd(); }
        public bool setLedMiconControl(BT_LED_ITEM _item) { lock (sync) return server.setLedMiconControl(_item); }
        public bool setLedOnOff(BT_LED_ITEM _item) { lock (sync) return server.setLedOnOff(_item); }
        public bool setLedBlinkOnOff(BT_LED_ITEM _item) { lock (sync) return server.setLedBlinkOnOff(_item); }
        public bool setLedLuminance(int _luminance) { lock (sync) return server.setLedLuminance(_luminance); }
        public bool setHddLedOnOff(BT_HDD_LED_ITEM _power, BT_HDD_LED_ITEM _error) { lock (sync) return server.setHddLedOnOff(_power, _error); }
        public bool setLcdBuffer(BT_LCD_ITEM _item, string _content) { lock (sync) return server.setLcdBuffer(_item, _content); }
        public bool setLcdDisplayItem(BT_LCD_ITEM _item) { lock (sync) return server.setLcdDisplayItem(_item); }
        public bool setLcdDisplayBuffer(BT_LCD_ITEM _item) { lock (sync) return server.setLcdDisplayBuffer(_item); }
        public bool setLcdLuminance(int _luminance) { lock (sync) return server.setLcdLuminance(_luminance); }
        public bool setLcdChangeMode(BT_LCD_CHANGE_MODE _mode) { lock (sync) return server.setLcdChangeMode(_mode); }
        public bool setHddPower(BT_HDD_LOCATION _loc, bool _on) { lock (sync) return server.setHddPower(_loc, _on); }
        public bool buzzerOn(BT_BUZZER_SOUND _sound) { lock (sync) return server.buzzerOn(_sound); }
        public bool imHereStart() { lock (sync) return server.imHereStart(); }
        public bool imHereStop() { lock (sync) return server.imHereStop(); }
        public bool execMiconaplEx(string _arg, out int _exitcode, out string _standardoutput) { lock (sync) return server.execMiconaplEx(_arg, out _exitcode, out _standardoutput); }
        public bool changePdUnconfiguredGood(BT_HDD_LOCATION _loc) { lock (sync) return server.changePdUnconfiguredGood(_loc); }
        public bool rescanDisk() { lock (sync) return server.rescanDisk(); }
        public bool getVolumeStatus(out string _standardoutput) { lock (sync) return server.getVolumeStatus(out _standardoutput); }
        public bool getListDisk(out string _standardoutput) { lock (sync) return server.getListDisk(out _standardoutput); }
        public bool getDetailDisk(uint _diskNo, out string _standardoutput) { lock (sync) return server.getDetailDisk(_diskNo, out _standardoutput); }
        public bool getRaidVolumeSize(out int size) { lock (sync) return server.getRaidVolumeSize(out size); }
        public bool getRaidMode(ref BT_RAID_MODE Rinfo) { lock (sync) return server.getRaidMode(ref Rinfo); }
        public bool createRaid(uint raidType, uint sizeType, uint sectorsizeType) { lock (sync) return server.createRaid(raidType, sizeType, sectorsizeType); }
        public bool formatRaidVolume() { lock (sync) return server.formatRaidVolume(); }
        public bool cleanRaidVolume() { lock (sync) return server.cleanRaidVolume(); }
        public bool createRaidUseRaidBuilder() { lock (sync) return server.createRaidUseRaidBuilder(); }
        public bool getSmartInfomation(int hddNo, out string _strSmti) { lock (sync) return server.getSmartInfomation(hddNo, out _strSmti); }
        public bool setInitialize() { lock (sync) return server.setInitialize(); }
    }
}
