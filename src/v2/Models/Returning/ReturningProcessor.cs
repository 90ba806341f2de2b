/*
 * Processor for returning tasks that builds request URLs from BaseUrl with UrlBuilder and calls
 * the base DataFetcher. The base members StoreTask, BucketSlot and Offering hold the state between
 * calls. The calls must come in order: GetTaskByID or GetTaskByCodeNew loads StoreTask,
 * GetBucketSlotNew then needs that task, and the offering methods need both task and bucket.
 * AddOfferingToBucketSlotNew posts the held Offering and then clears it. Each guarded method
 * returns null or does nothing when a state it needs is missing, and sends no request.
 */
using System;
using System.Collections.Generic;

namespace DradeZa.v2.Models.Returning
{
	public class ReturningProcessor : TaskProcessor<ReturningTask, ReturningOffering>
	{
		public ReturningProcessor()
		{
			// The default base URL comes from the project resources.
			BaseUrl = DradeZa.Properties.Resources.APIv1Returning;
		}

		public ReturningProcessor(string baseUrl)
		{
			BaseUrl = baseUrl;
		}

		/// <summary>
		/// An empty id returns null at once: no request is made and the callback is not called.
		/// Otherwise StoreTask is replaced even when the fetch yields null.
		/// </summary>
		public ReturningTask GetTaskByID(string id, System.Action<ResultInfo> onResultInfoCallback)
		{
			if (string.IsNullOrEmpty(id))
			{
				return null;
			}
			UrlBuilder urlBuilder = new UrlBuilder(BaseUrl, "GetTaskByID");
			urlBuilder.Append("storeTaskID", id);
			StoreTask = DataFetcher.Get<ReturningTask>(urlBuilder.ToString());
			if (onResultInfoCallback != null)
			{
				onResultInfoCallback(ResultInfo);
			}
			return StoreTask;
		}

		[Obsolete("Rename to 'GetTaskByCode'")]
		public ReturningTask GetTaskByCodeNew(string code)
		{
			if (string.IsNullOrEmpty(code))
			{
				return null;
			}
			UrlBuilder urlBuilder = new UrlBuilder(BaseUrl, "GetTaskByNumber");
			urlBuilder.Append("storeTaskNumber", code);
			StoreTask = DataFetcher.Get<ReturningTask>(urlBuilder.ToString());
			return StoreTask;
		}

		[Obsolete("Rename to 'GetTasksList'")]
		public List<ReturningTask> GetTasksListNew(int page)
		{
			UrlBuilder urlBuilder = new UrlBuilder(BaseUrl, "GetTasksList");
			urlBuilder.Append("page", page);
			List<ReturningTask> result = DataFetcher.Get<List<ReturningTask>>(urlBuilder.ToString());
			return result;
		}

		[Obsolete("Rename to 'GetBucketSlot'")]
		public BucketSlot GetBucketSlotNew(string code)
		{
			// No request is made until a task is loaded.
			if (TaskIsNotAssigned())
			{
				return null;
			}
			UrlBuilder urlBuilder = new UrlBuilder(BaseUrl, StoreTask.ID, "GetBucketSlot");
			urlBuilder.Append("barcode", code);
			// Uses POST with the barcode in the query, and the reply replaces BucketSlot.
			BucketSlot = DataFetcher.Post<BucketSlot>(urlBuilder.ToString());
			return BucketSlot;
		}

		[Obsolete("Rename to 'GetOfferingByID'")]
		public ReturningOffering GetOfferingByIDNew(string id)
		{
			if (TaskIsNotAssigned() || BucketIsNotAssigned())
			{
				return null;
			}
			// Offering works as a cache: once it is set, it is returned as it is, whatever id is
			// passed, until AddOfferingToBucketSlotNew clears it.
			if (Offering != null)
			{
				return Offering;
			}
			UrlBuilder urlBuilder = new UrlBuilder(BaseUrl, StoreTask.ID, "getOfferingByID");
			urlBuilder.Append("bucketSlotID", BucketSlot.ID);
			urlBuilder.Append("offeringID", id);
			Offering = DataFetcher.Get<ReturningOffering>(urlBuilder.ToString());
			return Offering;
		}

		[Obsolete("Rename to 'GetOfferingsList'")]
		public List<ReturningOffering> GetOfferingsListNew(int page)
		{
			if (TaskIsNotAssigned())
			{
				return null;
			}
			UrlBuilder urlBuilder = new UrlBuilder(BaseUrl, StoreTask.ID, "GetOfferingsList");
			urlBuilder.Append("page", page);
			List<ReturningOffering> result = DataFetcher.Get<List<ReturningOffering>>(urlBuilder.ToString());
			return result;
		}

		[Obsolete("Rename to 'AddOfferingToBucketSlot'")]
		public void AddOfferingToBucketSlotNew()
		{
			// Does nothing, with no error, unless task, bucket and offering are all held.
			if (!TaskIsNotAssigned() && !BucketIsNotAssigned() && !OfferingIsNotAssigned())
			{
				UrlBuilder urlBuilder = new UrlBuilder(BaseUrl, StoreTask.ID, "addOfferingToBucketSlot");
				urlBuilder.Append("bucketSlotID", BucketSlot.ID);
				DataFetcher.Post(urlBuilder.ToString(), Offering);
				// Clearing Offering makes the next GetOfferingByIDNew fetch again.
				Offering = null;
			}
		}

		[Obsolete("Rename to 'GetOfferingWithAddToBucketSlot'")]
		private List<ReturningOffering> GetOfferingWithAddToBucketSlotNew(string code)
		{
			// Needs an Offering already held, because that offering is sent as the body.
			if (TaskIsNotAssigned() || BucketIsNotAssigned() || OfferingIsNotAssigned())
			{
				return null;
			}
			UrlBuilder urlBuilder = new UrlBuilder(BaseUrl, StoreTask.ID, "getOfferingWithAddToBucketSlot");
			urlBuilder.Append("bucketSlotID", BucketSlot.ID);
			urlBuilder.Append("offeringBarcode", code);
			List<ReturningOffering> result = DataFetcher.Post<List<ReturningOffering>>(urlBuilder.ToString(), Offering);
			return result;
		}
	}
}
