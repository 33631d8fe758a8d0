// Stand-in for Xamarin.Forms (Xamarin.Forms.Xaml): the error the XAML loader throws.
using System;
using System.Xml;

namespace Xamarin.Forms.Xaml
{
    public class XamlParseException : Exception
    {
        public XamlParseException(string message)
            : base(message)
        {
        }

        public XamlParseException(string message, IXmlLineInfo xmlInfo, Exception innerException = null)
            : base(FormatMessage(message, xmlInfo), innerException)
        {
            XmlInfo = xmlInfo;
        }

        public IXmlLineInfo XmlInfo { get; }

        static string FormatMessage(string message, IXmlLineInfo xmlInfo)
        {
            if (xmlInfo == null || !xmlInfo.HasLineInfo())
            {
                return message;
            }
            return "Position " + xmlInfo.LineNumber + ":" + xmlInfo.LinePosition + ". " + message;
        }
    }
}
