/*
 * Processor for storing tasks that keeps the task, bucket slot and offering in its base members.
 * The GetTask overloads all lead to the four-argument form, which queries "find" by task type and
 * optional number and replaces StoreTask. Offerings are listed, stepped through, found or fetched
 * inside the held BucketSlot. For paged lists, the result goes both to the offerings-list event
 * and to an optional callback. MoveOfferingsToRegularSlot posts a move and raises a status event
 * on success. PrintStoringLabel asks for labels on the loaded task.
 */
using System;
using System.Collections.Generic;

namespace DradeZa.v2.Models.Storing
{
	public class StoringProcessor : TaskProcessor<StoringTask, StoringOffering>
	{
		public StoringProcessor()
		{
			BaseUrl = DradeZa.Properties.Resources.APIv2Storing;
		}

		public StoringProcessor(string baseUrl)
		{
			BaseUrl = baseUrl;
		}

		/// <summary>
		/// Defaults to a storing-type task.
		/// </summary>
		public void GetTask()
		{
			GetTask(TaskType.stt_Storing);
		}

		public void GetTask(TaskType taskType)
		{
			// An empty number leaves the number parameter out of the query.
			GetTask(taskType, "", null);
		}

		public void GetTask(TaskType taskType, StoreTaskChangedEventHandler onStoreTaskChangedCallback)
		{
			GetTask(taskType, "", onStoreTaskChangedCallback);
		}

		public void GetTask(TaskType taskType, string number, StoreTaskChangedEventHandler onStoreTaskChangedCallback)
		{
			UrlBuilder urlBuilder = new UrlBuilder(BaseUrl, "find");
			urlBuilder.Append("taskType", taskType);
			if (!string.IsNullOrEmpty(number))
			{
				urlBuilder.Append("number", number);
			}
			StoreTask = DataFetcher.Get<StoringTask>(urlBuilder.ToString());
			if (onStoreTaskChangedCallback != null)
			{
				onStoreTaskChangedCallback(StoreTask, ResultInfo);
			}
		}

		public void GetOfferingsList(int page, OfferingsListChangedEventHandler onOfferingsListCallback)
		{
			// Uses DefaultPageSize.
			GetOfferingsList(page, DefaultPageSize, onOfferingsListCallback);
		}

		public override void GetOfferingsList(int page, int size, OfferingsListChangedEventHandler onOfferingsListCallback)
		{
			if (TaskIsNotAssigned())
			{
				HandleError("Не указано задание");
				return;
			}
			if (BucketIsNotAssigned())
			{
				HandleError("Корзина не указана");
				return;
			}
			// A size of 0 or less falls back to DefaultPageSize; for example, size -3 sends
			// DefaultPageSize.
			UrlBuilder urlBuilder = new UrlBuilder(BaseUrl, StoreTask.ID, "bucket", BucketSlot.ID, "offering").Append("page", page)
				.Append("size", (size <= 0) ? DefaultPageSize : size);
			List<StoringOffering> result = DataFetcher.Get<List<StoringOffering>>(urlBuilder.ToString());
			EmitOfferingsListChanged(result, ResultInfo);
			if (onOfferingsListCallback != null)
			{
				onOfferingsListCallback(result, ResultInfo);
			}
		}

		/// <summary>
		/// Only the bucket is checked, yet StoreTask.ID is read, so a task must also be loaded.
		/// </summary>
		public void GetOfferingNext(bool next, System.Action<ResultInfo> onOfferingCallback)
		{
			if (BucketIsNotAssigned())
			{
				HandleError("Корзина не указана");
				return;
			}
			UrlBuilder urlBuilder = new UrlBuilder(BaseUrl, StoreTask.ID, "bucket", BucketSlot.ID, "offering/next");
			Offering = DataFetcher.Get<StoringOffering>(urlBuilder.ToString());
			if (onOfferingCallback != null)
			{
				onOfferingCallback(ResultInfo);
			}
		}

		public override ResultInfo GetOfferingWithAddToBucketSlot(string offeringBarcode, System.Action<ResultInfo> onResultInfoCallback)
		{
			// No guards here: StoreTask and BucketSlot must be set. The held Offering is posted
			// and then replaced by the reply.
			UrlBuilder urlBuilder = new UrlBuilder(BaseUrl, StoreTask.ID, "bucket", BucketSlot.ID, "offering", "find");
			urlBuilder.Append("offeringBarcode", offeringBarcode);
			Offering = DataFetcher.Post<StoringOffering>(urlBuilder.ToString(), Offering);
			if (onResultInfoCallback != null)
			{
				onResultInfoCallback(ResultInfo);
			}
			return ResultInfo;
		}

		public void GetOfferingByCode(string offeringBarcode)
		{
			GetOfferingByCode(offeringBarcode, null);
		}

		public void GetOfferingByCode(string offeringBarcode, OfferingChangedEventHandler onOfferingCallback)
		{
			// Fetches only when task and bucket are held, the task is not sts_Done and no Offering
			// is held. Otherwise the callback is not called.
			if (!TaskIsNotAssigned() && !BucketIsNotAssigned() && StoreTask.Status != TaskStatus.sts_Done && Offering == null)
			{
				UrlBuilder urlBuilder = new UrlBuilder(BaseUrl, StoreTask.ID, "bucket", BucketSlot.ID, "offering", "find");
				urlBuilder.Append("offeringBarcode", offeringBarcode);
				Offering = DataFetcher.Get<StoringOffering>(urlBuilder.ToString());
				if (onOfferingCallback != null)
				{
					onOfferingCallback(Offering, ResultInfo);
				}
			}
		}

		public override void GetOfferingByID(string id, OfferingChangedEventHandler onOfferingCallback)
		{
			// Unlike GetOfferingByCode, this fetches even when an Offering is already held.
			if (!TaskIsNotAssigned() && !BucketIsNotAssigned() && StoreTask.Status != TaskStatus.sts_Done)
			{
				UrlBuilder urlBuilder = new UrlBuilder(BaseUrl, StoreTask.ID, "bucket", BucketSlot.ID, "offering", id);
				Offering = DataFetcher.Get<StoringOffering>(urlBuilder.ToString());
				if (onOfferingCallback != null)
				{
					onOfferingCallback(Offering, ResultInfo);
				}
			}
		}

		public string GetCustomerSlotsByStoreTaskID()
		{
			if (TaskIsNotAssigned())
			{
				return "";
			}
			// Returns "" with no request both when no task is held and for storing-type tasks.
			if (StoreTask.Type == TaskType.stt_Storing)
			{
				return "";
			}
			UrlBuilder urlBuilder = new UrlBuilder(BaseUrl, StoreTask.ID, "customerSlot");
			return DataFetcher.Get<string>(urlBuilder.ToString());
		}

		public void MoveOfferingsToRegularSlot(string barcode, System.Action<bool> onResultInfoCallback)
		{
			// With no bucket held, Guid.Empty's text stands in as the slot ID. StoreTask must be
			// set.
			string bucketSlotId = ((BucketSlot != null) ? BucketSlot.ID : Guid.Empty.ToString());
			UrlBuilder urlBuilder = new UrlBuilder(BaseUrl, StoreTask.ID, "bucket", bucketSlotId, "moveOfferings", barcode);
			bool moved = DataFetcher.Post<bool>(urlBuilder.ToString());
			if (onResultInfoCallback != null)
			{
				onResultInfoCallback(moved);
			}
			// The callback receives the move result, and the status event fires only when
			// ResultInfo reports success.
			if (ResultInfo.Success)
			{
				EmitTaskStatusChanged();
			}
		}

		/// <summary>
		/// Posts the print request for the task's storing label.
		/// </summary>
		public void PrintStoringLabel(int count)
		{
			// Does nothing without a task. The printer is added only when one is set, and the post
			// result is ignored.
			if (!TaskIsNotAssigned())
			{
				UrlBuilder urlBuilder = new UrlBuilder(BaseUrl, StoreTask.ID, "label", "print");
				urlBuilder.Append("count", count);
				if (!string.IsNullOrEmpty(Printer))
				{
					urlBuilder.Append("printer", Printer);
				}
				DataFetcher.Post<bool>(urlBuilder);
			}
		}

		public void PrintStoringLabel()
		{
			// Prints one label.
			PrintStoringLabel(1);
		}
	}
}
