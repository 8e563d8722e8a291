using System;
using System.IO;
using System.Net;
using System.Xml;

namespace PriraTor.SvgParser
{
    /// <summary>
    /// Answers the XML reader's requests for external DTDs and entities locally, never over the network
    /// nor from the file system: every one (the W3C SVG DTDs included) is answered by an empty stream,
    /// so a DOCTYPE naming them parses offline. Entities an internal subset declares still work;
    /// the attribute defaults of the real SVG DTD are not needed (SvgTextReader declares the xlink prefix).
    /// </summary>
    class SvgDtdResolver : XmlResolver
    {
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

            return new MemoryStream(new byte[0]);
        }

        public override bool SupportsType(Uri absoluteUri, Type type)
        {
            return type == null || type == typeof(Stream) || type == typeof(object);
        }
    }
}
