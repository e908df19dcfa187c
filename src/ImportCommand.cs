/*
 * Describes one command sent to a device by its type, device number, command number, step and
 * sign; the three constructors fill in whatever the caller leaves out.
 */
namespace tormeria
{
    public class ImportCommand
    {
        public string type; //тип устройства, радио-, пульт ап
        public int device; //устройство НСА
        public int command; //номер команды устройства
        public double step; //шаг изменения
        public int value; //с какой стороны. плюс или минус
        public int arg_number;
        public ImportCommand(string _type, int _device, int _cmd, double _step, int _value)
        {
            type = _type;
            device = _device;
            step = _step;
            command = _cmd;
            value = _value;
            // No constructor takes arg_number, so each one starts it at zero.
            arg_number = 0;
        }
        /// <summary>
        /// The short form sets step to zero and value to 1, which the field comment calls the plus
        /// side.
        /// </summary>
        public ImportCommand(string _type, int _device, int _cmd)
        {
            type = _type;
            device = _device;
            step = 0;
            command = _cmd;
            value = 1;
            arg_number = 0;
        }
        /// <summary>
        /// Gives an empty command with a blank type and every number at zero.
        /// </summary>
        public ImportCommand()
        {
            type = "";
            device = 0;
            step = 0;
            command = 0;
            value = 0;
            arg_number = 0;
        }
    }
}
