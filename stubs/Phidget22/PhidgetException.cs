// Stand-in for the hardware maker's device library (namespace Phidget22): the library's exception and the
// description of a network server (as discovery reports it).
using System;
using System.ComponentModel;

namespace Phidget22
{
    public class PhidgetException : Exception
    {
        public ErrorCode ErrorCode { get; private set; }
        public string Description { get; private set; }
        public string Detail { get; private set; }

        internal PhidgetException(ErrorCode code, string detail)
            : base(Describe(code) + (string.IsNullOrEmpty(detail) ? "" : ": " + detail))
        {
            ErrorCode = code;
            Description = Describe(code);
            Detail = detail ?? "";
        }

        internal static string Describe(Enum value)
        {
            var f = value.GetType().GetField(value.ToString());
            var a = f == null ? null : (DescriptionAttribute)Attribute.GetCustomAttribute(f, typeof(DescriptionAttribute));
            return a != null ? a.Description : value.ToString();
        }
    }

    public class PhidgetServer
    {
        public string Name { get; internal set; }
        public ServerType Type { get; internal set; }
        public string Hostname { get; internal set; }
        public string Address { get; internal set; }
        public int Port { get; internal set; }
        /// <summary>Bit 0: the server asks for a password.</summary>
        public int Flags { get; internal set; }
    }
}
