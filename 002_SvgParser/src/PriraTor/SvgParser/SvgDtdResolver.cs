using System;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;

namespace PriraTor.SvgParser
{
    /// <summary>
    /// Answers the XML reader's requests for external DTDs and entities locally, never over the network:
    /// a W3C SVG DTD (any system identifier naming svg) is answered by a small DTD that only supplies the
    /// xlink namespace declaration the real one defaults on the svg element; anything else by an empty stream.
    /// </summary>
    class SvgDtdResolver : XmlResolver
    {
        private const string svgDtd =
            "<!ATTLIST svg xmlns:xlink CDATA \"http://www.w3.org/1999/xlink\">\n";

        public override ICredentials Credentials
        {
            set { }
        }

        public override Uri ResolveUri(Uri baseUri, string relativeUri)
        {
            try
            {
                return base.ResolveUri(baseUri, relativeUri);
            }
            catch (Exception)
            {
                return new Uri("about:blank");
            }
        }

        public override object GetEntity(Uri absoluteUri, string role, Type ofObjectToReturn)
        {
            if (ofObjectToReturn != null && ofObjectToReturn != typeof(Stream) && ofObjectToReturn != typeof(object))
            {
                throw new XmlException(String.Format("SvgDtdResolver.GetEntity(): cannot return {0}.", ofObjectToReturn));
            }

            string uri = absoluteUri == null ? String.Empty : absoluteUri.ToString();
            if (uri.IndexOf("svg", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return new MemoryStream(Encoding.UTF8.GetBytes(svgDtd));
            }
            return new MemoryStream(new byte[0]);
        }

        public override bool SupportsType(Uri absoluteUri, Type type)
        {
            return type == null || type == typeof(Stream) || type == typeof(object);
        }
    }
}
