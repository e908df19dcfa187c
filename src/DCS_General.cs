namespace tormeria
{
    /// <summary>
    /// The Gazelle's device, command and argument numbers; a command is DCS's clickable command
    /// less 3000.
    /// </summary>
    public class DCS_General
    {
        public enum Devices
        {
            /// <summary>
            /// The ADF device number that the SA342 uses; its manual mode and three wheels are in
            /// rt446Radiobutton.
            /// </summary>
            RADIO_RT446SCA32 = 21, //ADF
            RADIO_RT471RCP4 = 28 //FM radio
        }
        public enum DeviceCommand
        {
            /// <summary>
            /// Each step of the FM channel selector is one command on this switch; channel 3 to 5
            /// is two steps.
            /// </summary>
            Function_Switch = 2 //FM channel selector
        }
        public enum KeyboardArgument
        {
            AxisPlus = 273 //FM channel selector
        }
        public enum rt171radioButton
        {
            rt171_ButtonPREV = 3,
            rt171_Button1 = 6,
            rt171_Button2 = 7,
            rt171_Button3 = 8,
            rt171_Button4 = 9,
            rt171_Button5 = 10,
            rt171_Button6 = 11,
            rt171_Button7 = 12,
            rt171_Button8 = 13,
            rt171_Button9 = 14,
            /// <summary>
            /// 0 follows 9 at 15, so a digit d is button d+5 only for 1 to 9.
            /// </summary>
            rt171_Button0 = 15
        }
        public enum rt446Radiobutton
        {
            ModeMANUAL = 3,
            Hundreds = 5,
            Tens = 6,
            Units = 7
        }
    }
}
