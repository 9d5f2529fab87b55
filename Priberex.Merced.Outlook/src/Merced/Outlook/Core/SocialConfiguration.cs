/*
 * Holds one person's choice of profile picture source, stored as text by the attribute service
 * under SocialConfigurationProperty for the person's id. Initialize parses that text into Current
 * and Excluded; callers change those properties and call Save to write them back, or call Wipe to
 * reset both the object and the stored text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priberex.Merced.Core;
using Priberex.Merced.Core.Attribute;
using Priberex.Merced.Outlook.Model;

namespace Priberex.Merced.Outlook.Core
{
    /// <summary>
    /// A person's choice of profile picture source: the current source and the sources the user
    /// excluded, kept as one attribute of the person, "Current;Excluded,Excluded".
    /// </summary>
    public class SocialConfiguration
    {
        public const string SocialConfigurationProperty = "SocialConfiguration";

        private readonly string _personId;
        private readonly IAttributeService _attributeService;
        /// <summary>
        /// The text last read or written; null makes Initialize fetch it from the attribute
        /// service.
        /// </summary>
        private string _value;

        public SocialConfiguration(string personId, string value, IAttributeService attributeService)
        {
            _personId = personId;
            _value = value;
            _attributeService = attributeService;
            Excluded = new List<ProfileSource>();
        }

        public ProfileSource Current { get; set; }

        public List<ProfileSource> Excluded { get; private set; }

        /// <summary>
        /// Reads the stored value when none was given; an empty or unreadable part leaves the
        /// default (Unknown, nothing excluded).
        /// </summary>
        public void Initialize()
        {
            if (_value == null)
                _attributeService.TryGetValue(Identity.FromString(_personId), SocialConfigurationProperty, out _value);

            if (String.IsNullOrEmpty(_value))
                return;

            // Only the first two parts are read, so anything after a second ';' is ignored; a name
            // Enum.TryParse rejects, including one in another letter case, is skipped.
            string[] parts = _value.Split(';');
            ProfileSource current;
            if (Enum.TryParse(parts[0], out current))
                Current = current;
            if (parts.Length > 1)
            {
                foreach (string name in parts[1].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    ProfileSource excluded;
                    if (Enum.TryParse(name, out excluded))
                        Excluded.Add(excluded);
                }
            }
        }

        public void Save()
        {
            // With nothing excluded, String.Join gives an empty string and the value becomes, for
            // example, "Unknown;"; Initialize then reads no exclusions, because RemoveEmptyEntries
            // drops the empty part.
            _value = Current + ";" + String.Join(",", Excluded.Select(s => s.ToString()).ToArray());
            _attributeService.SetKeyValue(Identity.FromString(_personId), SocialConfigurationProperty, _value);
        }

        public void Wipe()
        {
            Current = ProfileSource.Unknown;
            Excluded.Clear();
            _value = String.Empty;
            // Because the stored text is empty, a later Initialize returns early and keeps the
            // reset state.
            _attributeService.SetKeyValue(Identity.FromString(_personId), SocialConfigurationProperty, _value);
        }
    }
}
