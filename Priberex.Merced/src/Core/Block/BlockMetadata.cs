/*
 * Holds a block's creation time in UTC and two optional lifetimes, and stores them as one XML
 * element with the attributes Created, Expire and ExpiringSoon. The New factories stamp the
 * current UTC time, Write produces the element and Read rebuilds an instance from it. IsExpired
 * and IsExpiringSoon compare elapsed time against their span. A zero span switches its check off,
 * which is why Write leaves zero spans out and Read turns absent ones back into zero.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Linq;

namespace Priberex.Merced.Core.Block {
    public sealed class BlockMetadata {
        /// <summary>
        /// Created at DateTime.MinValue with both spans zero, so both IsExpired and IsExpiringSoon
        /// report false for it.
        /// </summary>
        public static readonly BlockMetadata Invalid = new BlockMetadata(DateTime.MinValue, TimeSpan.Zero, TimeSpan.Zero);

        private static readonly XName MetadataName = "Metadata";
        private static readonly XName CreatedAttribute = "Created";
        private static readonly XName ExpireAttribute = "Expire";
        private static readonly XName ExpiringSoonAttribute = "ExpiringSoon";
        
        private readonly DateTime _createdStamp;
        private readonly TimeSpan _expireSpan;
        private readonly TimeSpan _expiringSoonSpan;

        public static BlockMetadata New() {
            // A zero span gives metadata that never reports expired or expiring soon.
            return New(TimeSpan.Zero);
        }

        public static BlockMetadata New(TimeSpan expireSpan) {
            // Uses the same span for both checks, so IsExpiringSoon turns true at the same moment
            // as IsExpired.
            return New(expireSpan, expireSpan);
        }

        public static BlockMetadata New(TimeSpan expireSpan, TimeSpan expiringSoonSpan) {
            return new BlockMetadata(DateTime.UtcNow, expireSpan, expiringSoonSpan);
        }

        public static BlockMetadata Read(Stream stream) {
            using (XmlReader reader = XmlReader.Create(stream)) {
                XElement metadata = XElement.Load(reader);

                XAttribute createdAttribute = metadata.Attribute(CreatedAttribute);
                XAttribute expireAttribute = metadata.Attribute(ExpireAttribute);
                XAttribute expiringSoonAttribute = metadata.Attribute(ExpiringSoonAttribute);

                return new BlockMetadata(
                    createdAttribute != null ? XmlConvert.ToDateTime(createdAttribute.Value, XmlDateTimeSerializationMode.Utc) : DateTime.MinValue,
                    expireAttribute != null ? XmlConvert.ToTimeSpan(expireAttribute.Value) : TimeSpan.Zero,
                    expiringSoonAttribute != null ? XmlConvert.ToTimeSpan(expiringSoonAttribute.Value) : TimeSpan.Zero);
            }
        }

        public void Write(Stream stream) {
            using (XmlWriter writer = XmlWriter.Create(stream)) {
                // Created is always written; only the two spans are optional.
                XElement metadata = new XElement(MetadataName, new XAttribute(CreatedAttribute, XmlConvert.ToString(_createdStamp, XmlDateTimeSerializationMode.Utc)));
                if (_expireSpan != TimeSpan.Zero) {
                    metadata.Add(new XAttribute(ExpireAttribute, XmlConvert.ToString(_expireSpan)));
                }
                if (_expiringSoonSpan != TimeSpan.Zero) {
                    metadata.Add(new XAttribute(ExpiringSoonAttribute, XmlConvert.ToString(_expiringSoonSpan)));
                }

                metadata.WriteTo(writer);
            }
        }

        public bool IsExpired {
            get {
                // Elapsed time must strictly exceed the span. For a block created at 10:00 UTC
                // with a one-hour span, this is false at 11:00 and true at 11:01.
                return _expireSpan != TimeSpan.Zero && DateTime.UtcNow.Subtract(_createdStamp) > _expireSpan;
            }
        }
        public bool IsExpiringSoon
        {
            get
            {
                // Same rule as IsExpired with its own span: with a 30-minute span on the same
                // 10:00 block it turns true after 10:30.
                return _expiringSoonSpan != TimeSpan.Zero && DateTime.UtcNow.Subtract(_createdStamp) > _expiringSoonSpan;
            }
        }

        private BlockMetadata(DateTime createdStamp, TimeSpan expireSpan, TimeSpan expiringSoonSpan) {
            if (this._expiringSoonSpan > this._expireSpan)
            {
                throw new ArgumentException();
            }
            _createdStamp = createdStamp;
            _expireSpan = expireSpan;
            _expiringSoonSpan = expiringSoonSpan;
        }
    }
}
