/*
 * Runs a moving task in two phases against endpoints under BaseUrl and the inherited StoreTaskID:
 * collect moves offerings from a source slot into a bucket slot, and distribute moves them from
 * the bucket slot into a destination slot. GetSourceSlot sets the shared SourceSlot, and the
 * offering lookups set the shared Offering. The move methods then read these along with the
 * inherited BucketSlot. A caller must therefore resolve the source slot before listing or moving
 * from it, and look up an offering before any move passes its guards. Shorter overloads fill in
 * page 1, DefaultPageSize, an empty code or a null callback.
 */
using System;
using System.Collections.Generic;
using CompactJson;

namespace DradeZa.v3.Models.Moving
{
    public class MovingProcessor : TaskProcessor<MovingTask, MovingOffering>
    {
        public MovingProcessor() : base()
        {
            // The default base path comes from the APIv3Moving resource.
            BaseUrl = Properties.Resources.APIv3Moving;
        }

        public MovingProcessor(string baseUrl) : base()
        {
            BaseUrl = baseUrl;
        }

        public BaseSlot GetSourceSlot(string code)
        {
            return GetSourceSlot(code, null);
        }

        public BaseSlot GetSourceSlot(string code, Action<BaseSlot> callback)
        {
            // An empty code is reported and returns null, leaving any earlier SourceSlot
            // unchanged.
            if (string.IsNullOrEmpty(code))
            {
                HandleError(Utils.EmptyValueStr("code"));

                return null;
            }

            var url = new UrlBuilder(BaseUrl, StoreTaskID, "collect/sourceSlot");

            url.Append("code", code);

            var slot = DataFetcher.Get<BaseSlot>(url);

            // A missing slot still overwrites SourceSlot with null, so an earlier source slot is
            // cleared and later source-slot calls fail their guards.
            if (slot == null)
            {
                HandleError(Properties.Resources.SlotIsNotFound);

                SourceSlot = slot;

                return null;
            }

            // Stored so later offering and collect calls can use its ID; the callback runs only on
            // this success path.
            SourceSlot = slot;

            if (callback != null)
            {
                callback(slot);
            }

            return SourceSlot;
        }

        public List<MovingOffering> GetSourceSlotOfferingsList()
        {
            return GetSourceSlotOfferingsList(1, DefaultPageSize, null);
        }

        public List<MovingOffering> GetSourceSlotOfferingsList(Action<List<MovingOffering>> callback)
        {
            return GetSourceSlotOfferingsList(1, DefaultPageSize, callback);
        }

        public List<MovingOffering> GetSourceSlotOfferingsList(int page, Action<List<MovingOffering>> callback)
        {
            return GetSourceSlotOfferingsList(page, DefaultPageSize, callback);
        }

        public List<MovingOffering> GetSourceSlotOfferingsList(int page, int size, Action<List<MovingOffering>> callback)
        {
            // Requires a prior successful GetSourceSlot; otherwise nothing is requested.
            if (SourceSlot == null)
            {
                HandleError(Properties.Resources.SourceSlotUnassigned);

                return null;
            }

            // The path uses the slot's ID, not the code it was looked up by.
            var url = new UrlBuilder(BaseUrl, StoreTaskID, "collect/sourceSlot", SourceSlot.ID, "offering");

            url.Append("page", page);
            url.Append("size", size);

            // The page is returned and passed to the callback as fetched, and it is not kept in
            // any field.
            var offerings = DataFetcher.Get<List<MovingOffering>>(url);

            if (callback != null)
            {
                callback(offerings);
            }

            return offerings;
        }

        public MovingOffering GetOfferingFromSourceSlotByID(string offeringID)
        {
            return GetOfferingFromSourceSlotByID(offeringID, "", null);
        }

        public MovingOffering GetOfferingFromSourceSlotByID(string offeringID, Action<MovingOffering> callback)
        {
            return GetOfferingFromSourceSlotByID(offeringID, "", callback);
        }

        public MovingOffering GetOfferingFromSourceSlotByID(string offeringID, string code, Action<MovingOffering> callback)
        {
            // SourceSlot is checked before offeringID, so when both are missing only the slot
            // error is reported.
            if (SourceSlot == null)
            {
                HandleError(Utils.EmptyValueStr("SourceSlot"));

                return null;
            }

            if (string.IsNullOrEmpty(offeringID))
            {
                HandleError(Utils.EmptyValueStr("OffringID"));

                return null;
            }

            var url = new UrlBuilder(BaseUrl, StoreTaskID, "collect/sourceSlot", SourceSlot.ID, "offering", offeringID);

            // An empty code adds no parameter, so the plain ID overloads request the offering by
            // ID alone.
            if (!string.IsNullOrEmpty(code))
            {
                url.Append("code", code);
            }

            // Overwrites the shared Offering with whatever comes back, replacing the one later
            // moves would use.
            Offering = DataFetcher.Get<MovingOffering>(url);

            if (callback != null)
            {
                callback(Offering);
            }

            return Offering;
        }

        public MovingOffering GetOfferingFromSourceSlotByCode(string code)
        {
            // Delegates to the ID lookup with the code set, so the same guards and Offering update
            // apply.
            return GetOfferingFromSourceSlotByID(new Guid().ToString(), code, null);
        }

        public MovingOffering GetOfferingFromSourceSlotByCode(string code, Action<MovingOffering> callback)
        {
            return GetOfferingFromSourceSlotByID(new Guid().ToString(), code, callback);
        }

        public List<MovingOffering> GetBucketSlotOfferingsList()
        {
            return GetBucketSlotOfferingsList(1, DefaultPageSize, null);
        }

        public List<MovingOffering> GetBucketSlotOfferingsList(Action<List<MovingOffering>> callback)
        {
            return GetBucketSlotOfferingsList(1, DefaultPageSize, callback);
        }

        public List<MovingOffering> GetBucketSlotOfferingsList(int page, Action<List<MovingOffering>> callback)
        {
            return GetBucketSlotOfferingsList(page, DefaultPageSize, callback);
        }

        public List<MovingOffering> GetBucketSlotOfferingsList(int page, int size, Action<List<MovingOffering>> callback)
        {
            // BucketSlot is inherited state that nothing in this class assigns, and it must be set
            // before any distribute call.
            if (BucketSlot == null)
            {
                HandleError(Utils.EmptyValueStr("BucketSlot"));

                return null;
            }

            // Distribute-phase counterpart of the source-slot listing, keyed by the bucket slot's
            // ID.
            var url = new UrlBuilder(BaseUrl, StoreTaskID, "distribute/bucketSlot", BucketSlot.ID, "offering");

            url.Append("page", page);
            url.Append("size", size);

            var offerings = DataFetcher.Get<List<MovingOffering>>(url);

            if (callback != null)
            {
                callback(offerings);
            }

            return offerings;
        }

        public MovingOffering GetOfferingFromBucketSlotByID(string offeringID)
        {
            return GetOfferingFromBucketSlotByID(offeringID, "", null);
        }

        public MovingOffering GetOfferingFromBucketSlotByID(string offeringID, Action<MovingOffering> callback)
        {
            return GetOfferingFromBucketSlotByID(offeringID, "", callback);
        }

        public MovingOffering GetOfferingFromBucketSlotByID(string offeringID, string code, Action<MovingOffering> callback)
        {
            if (BucketSlot == null)
            {
                HandleError(Utils.EmptyValueStr("BucketSlot"));

                return null;
            }

            if (string.IsNullOrEmpty(offeringID))
            {
                HandleError(Utils.EmptyValueStr("OffringID"));

                return null;
            }

            var url = new UrlBuilder(BaseUrl, StoreTaskID, "distribute/bucketSlot", BucketSlot.ID, "offering", offeringID);

            if (!string.IsNullOrEmpty(code))
            {
                url.Append("code", code);
            }

            // As with source-slot lookups, this replaces the shared Offering used by the move
            // methods.
            Offering = DataFetcher.Get<MovingOffering>(url);

            if (callback != null)
            {
                callback(Offering);
            }

            return Offering;
        }

        public MovingOffering GetOfferingFromBucketSlotByCode(string code)
        {
            // Same delegation as the source-slot code lookup, routed through the bucket-slot ID
            // lookup.
            return GetOfferingFromBucketSlotByID(new Guid().ToString(), code, null);
        }

        public MovingOffering GetOfferingFromBucketSlotByCode(string code, Action<MovingOffering> callback)
        {
            return GetOfferingFromBucketSlotByID(new Guid().ToString(), code, callback);
        }

        public bool MoveAllOfferingsToBucketSlot()
        {
            return MoveAllOfferingsToBucketSlot(null);
        }

        /// <summary>
        /// All four guards must pass before posting; any failure returns false without calling the
        /// callback.
        /// </summary>
        public bool MoveAllOfferingsToBucketSlot(Action<bool> callback)
        {
            // The || chain stops at the first failing check, and the offering check applies even
            // though this URL does not use Offering.
            if (IsTaskUnassigned() || BucketIsNotAssigned() || OfferingIsNotAssigned())
            {
                return false;
            }

            // Checked after the inherited guards and reported with its own message.
            if (SourceSlot == null)
            {
                HandleError(Properties.Resources.SourceSlotUnassigned);

                return false;
            }
            
            // Both slots are named by ID in the path, and no quantity is sent for this all-move.
            var url = new UrlBuilder(BaseUrl, StoreTaskID, "collect/sourceSlot", SourceSlot.ID, "bucketSlot", BucketSlot.ID, "all");

            // The server's boolean is both returned and passed to the callback.
            var status = DataFetcher.Post<bool>(url);

            if (callback != null)
            {
                callback(status);
            }

            return status;
        }

        public bool MoveOfferingToBucketSlot(float quantity)
        {
            return MoveOfferingToBucketSlot(quantity, null);
        }

        public bool MoveOfferingToBucketSlot(float quantity, Action<bool> callback)
        {
            if (IsTaskUnassigned() || BucketIsNotAssigned() || OfferingIsNotAssigned())
            {
                return false;
            }

            if (SourceSlot == null)
            {
                HandleError(Properties.Resources.SourceSlotUnassigned);

                return false;
            }
            
            // Unlike the all-move, the path includes the current Offering's ID.
            var url = new UrlBuilder(BaseUrl, StoreTaskID, "collect/sourceSlot", SourceSlot.ID, "bucketSlot", BucketSlot.ID, "offering", Offering.ID, "move");

            // Quantity is not validated here, so zero or negative values are sent as given.
            url.Append("quantity", quantity);
            
            var status = DataFetcher.Post<bool>(url);

            if (callback != null)
            {
                callback(status);
            }

            return status;
        }

        public bool MoveAllOfferingsToDestinationSlot(string destinationSlotCode)
        {
            return MoveAllOfferingsToDestinationSlot(destinationSlotCode, null);
        }

        public bool MoveAllOfferingsToDestinationSlot(string destinationSlotCode, Action<bool> callback)
        {
            // Distribute moves do not require SourceSlot, since their paths name only the bucket
            // and destination slots.
            if (IsTaskUnassigned() || BucketIsNotAssigned() || OfferingIsNotAssigned())
            {
                return false;
            }
            
            // The destination is given by code rather than ID, and it is not checked for empty
            // before being placed in the path.
            var url = new UrlBuilder(BaseUrl, StoreTaskID, "distribute/bucketSlot", BucketSlot.ID, "destinationSlot", destinationSlotCode, "all");

            var status = DataFetcher.Post<bool>(url);

            if (callback != null)
            {
                callback(status);
            }

            return status;
        }

        public bool MoveOfferingToDestinationSlot(string destinationSlotCode, float quantity)
        {
            return MoveOfferingToDestinationSlot(destinationSlotCode, quantity, null);
        }

        public bool MoveOfferingToDestinationSlot(string destinationSlotCode, float quantity, Action<bool> callback)
        {
            if (IsTaskUnassigned() || BucketIsNotAssigned() || OfferingIsNotAssigned())
            {
                return false;
            }
            
            // Per-offering distribute move; like its collect counterpart, it sends the quantity
            // without validation.
            var url = new UrlBuilder(BaseUrl, StoreTaskID, "distribute/bucketSlot", BucketSlot.ID, "destinationSlot", destinationSlotCode, "offering", Offering.ID, "move");

            url.Append("quantity", quantity);
            
            var status = DataFetcher.Post<bool>(url);

            if (callback != null)
            {
                callback(status);
            }

            return status;
        }
    }
}
