/*
 * Backend request that sends the player's bought and worn dress-up items and colors to the
 * update-dress-up-items gateway. The constructor packs the four sequences into a private
 * InternalData object, and the Data property exposes it as the request payload.
 */
namespace FenbeVex.Core.SocialSystem.DressUp
{
    using System.Collections.Generic;
    using FenbeVex.Core.SocialSystem.Client;

    public class SetDressUpItems : IBackendRequest
    {
        private class InternalData
        {
            public IEnumerable<string> boughtItems;
            public IEnumerable<string> boughtColors;
            public IEnumerable<string> wornItems;
            public IEnumerable<string> wornColors;
        }

        public SetDressUpItems(IEnumerable<string> boughtItems, IEnumerable<string> boughtColors, IEnumerable<string> wornItems, IEnumerable<string> wornColors)
        {
            InternalData internalData = new InternalData();
            internalData.boughtItems = boughtItems;
            internalData.boughtColors = boughtColors;
            internalData.wornItems = wornItems;
            internalData.wornColors = wornColors;

            // The sequences are stored as references, not copied. A lazy or mutable source is
            // therefore read in whatever state it has when the payload is used.
            Data = internalData;
        }

        public string Gateway
        {
            get
            {
                return "/v1.0/me/updateDressUpItems";
            }
        }
        /// <summary>
        /// The public setter lets a caller replace the packed payload after construction.
        /// </summary>
        public object Data { get; set; }
    }
}
