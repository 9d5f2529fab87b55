/*
 * Sets up a list panel for street-address nodes and supplies a fixed sample set of address nodes.
 * The constructor sets icon display, header prefix and node kind on the base panel.
 * GetFakeAddresses wraps each sample string in an AddressNode.
 */
using System.Collections;
using System.Collections.Generic;
using Priberex.Merced.Core;
using Priberex.Merced.Outlook.Model;

namespace Priberex.Merced.Outlook.Ui.Panels
{
    /// <summary>
    /// Panel displaying recently opened addresses
    /// </summary>
    public partial class AddressesPanel : DirectionalListItemsPanel
    {
        private static string[] FakeAddresses =
            {
                "100 Example Ave Springfield, CA 90000",
                "30 Rockefeller Ctr New York, NY 10112",
                "10 Downing St Westminster, London SW1A 2, UK",
                "99, rue de Rivoli, Paris 75001"
            };

        private const string HEADER_PREFIX = "Addresses";

        public AddressesPanel()
        {
            EnableItemIcons = true;
            HeaderPrefix = HEADER_PREFIX;
            // This matches the kind every AddressNode reports, so the panel and the nodes it lists
            // agree.
            NodeKind = NodeKind.StreetAddress;
        }

        /// <summary>
        /// Gets the fake addresses for debugging.
        /// </summary>
        /// <returns></returns>
        public static IEnumerable<INode> GetFakeAddresses()
        {
            // Enumeration is deferred, so new AddressNode objects are built on each pass over the
            // result.
            for (int i = 0; i < FakeAddresses.Length; i++)
            {
                yield return new AddressNode(FakeAddresses[i]);
            }
        }
    }
}
