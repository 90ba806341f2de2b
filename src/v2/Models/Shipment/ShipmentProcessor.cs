/*
 * Processor for shipment tasks that walks one loaded task through its slots and keeps state in the
 * base members plus ShipmentSlot. GetCustomerSlot moves to the next customer slot by passing the
 * previous slot's ID. GetShipmentSlot loads the target slot. After that, offerings are listed or
 * fetched inside the current customer slot and moved, or found by code, into the shipment slot.
 * Several URLs read CustomerSlot.ID and ShipmentSlot.ID directly, so those slots must be fetched
 * first. The methods from MoveOfferingToShipmentSlot on catch exceptions and route them to
 * HandleError. ExecuteShipment finishes the task and, on success, clears all held state.
 */
using System;
using System.Collections.Generic;
using CompactJson;

namespace DradeZa.v2.Models.Shipment
{
	public class ShipmentProcessor : TaskProcessor<ShipmentTask, ShipmentOffering>
	{
		public BaseSlot ShipmentSlot;

		public ShipmentProcessor()
		{
			BaseUrl = "/api/v2/shipment";
		}

		public ShipmentProcessor(string baseUrl)
		{
			BaseUrl = baseUrl;
		}

		public void GetCustomerSlot(BaseSlotChangedEventHandler onSlotCallback)
		{
			if (TaskIsNotAssigned())
				return;

			var urlBuilder = new UrlBuilder(BaseUrl, StoreTaskID, "customerSlot");
			// With no slot held yet, Guid.Empty's text is sent in place of a previous slot ID.
			urlBuilder.Append("prevSlotID", CustomerSlot != null ? CustomerSlot.ID : Guid.Empty.ToString());

			CustomerSlot = DataFetcher.Get<BaseSlot>(urlBuilder.ToString());

			if (onSlotCallback != null)
				onSlotCallback(CustomerSlot, ResultInfo);
		}

		public void GetShipmentSlot(BaseSlotChangedEventHandler onSlotCallback)
		{
			if (TaskIsNotAssigned())
				return;

			var urlBuilder = new UrlBuilder(BaseUrl, StoreTaskID, "shipmentSlot");
			ShipmentSlot = DataFetcher.Get<BaseSlot>(urlBuilder.ToString());

			// Listeners hear of a status change only when the fetch succeeded.
			if (ResultInfo.OperationResult == OperationResult.Ok)
				EmitTaskStatusChanged();

			if (onSlotCallback != null)
				onSlotCallback(ShipmentSlot, ResultInfo);
		}

		public override void GetOfferingsList(int page, int size)
		{
			if (TaskIsNotAssigned())
				return;

			// CustomerSlot must already be set by GetCustomerSlot. The result reaches callers only
			// through the offerings-list event.
			var urlBuilder = new UrlBuilder(BaseUrl, StoreTaskID, "customerSlot", CustomerSlot.ID, "offering");
			urlBuilder.Append("page", page);
			urlBuilder.Append("size", size);
			var result = DataFetcher.Get<List<ShipmentOffering>>(urlBuilder.ToString());
			EmitOfferingsListChanged(result, ResultInfo);
		}

		public override void GetOfferingByID(string id, OfferingChangedEventHandler onOfferingCallback)
		{
			if (TaskIsNotAssigned())
				return;

			// An empty id is reported through HandleError, and no request is made.
			if (string.IsNullOrEmpty(id))
			{
				HandleError("Не указан номер задания!");
				return;
			}

			var urlBuilder = new UrlBuilder(BaseUrl, StoreTaskID, "customerSlot", CustomerSlot.ID, "offering", id);
			Offering = DataFetcher.Get<ShipmentOffering>(urlBuilder.ToString());

			if (onOfferingCallback != null)
				onOfferingCallback(Offering, ResultInfo);
		}

		public ResultInfo MoveOfferingToShipmentSlot(Action<ResultInfo> onResultInfoCallback)
		{
			try
			{
				if (TaskIsNotAssigned() || OfferingIsNotAssigned())
					return null;

				// Both slots must be held. ResultInfo is returned even when the result is not Ok.
				var urlBuilder = new UrlBuilder(BaseUrl, StoreTaskID, "customerSlot", CustomerSlot.ID, "shipmentSlot", ShipmentSlot.ID, "offering");
				DataFetcher.Post(urlBuilder.ToString(), Offering);

				if (onResultInfoCallback != null)
					onResultInfoCallback(ResultInfo);

				if (ResultInfo.OperationResult == OperationResult.Ok)
					EmitTaskStatusChanged();
				return ResultInfo;
			}
			catch (Exception ex)
			{
				HandleError(ex.Message);
				return null;
			}
		}

		/// <summary>
		/// Overload without a callback.
		/// </summary>
		public ResultInfo GetOfferingWithMoveToShipmentSlot(string offeringCode)
		{
			return GetOfferingWithMoveToShipmentSlot(offeringCode, null);
		}

		/// <summary>
		/// Looks goods up by code. With no goods in the reply, Offering is cleared. With exactly one
		/// item, that item becomes Offering. With several, the list goes to listeners so the user
		/// can pick one.
		/// </summary>
		public ResultInfo GetOfferingWithMoveToShipmentSlot(string offeringCode, Action<ResultInfo> onResultInfoCallback)
		{
			try
			{
				if (TaskIsNotAssigned())
					return null;

				if (string.IsNullOrEmpty(offeringCode))
				{
					HandleError("Не указан номер задания!");
					return null;
				}

				var urlBuilder = new UrlBuilder(BaseUrl, StoreTaskID, "customerSlot", CustomerSlot.ID, "shipmentSlot", ShipmentSlot.ID, "offering/find");
				urlBuilder.Append("offeringCode", offeringCode);
				// The held Offering, serialized with CompactJson's Converter, is sent as the body.
				var result = DataFetcher.Post<List<ShipmentOffering>>(urlBuilder.ToString(), Converter.Serialize(Offering));

				if (onResultInfoCallback != null)
					onResultInfoCallback(ResultInfo);

				// On an error, Offering stays as it was and no event fires.
				if (OperationResult.Error == ResultInfo.OperationResult)
					return ResultInfo;

				if (result == null || 0 == result.Count)
				{
					Offering = null;
					EmitTaskStatusChanged();
					return ResultInfo;
				}

				if (1 == result.Count)
				{
					Offering = result[0];
					return ResultInfo;
				}

				EmitOfferingsListChanged(result, ResultInfo);
				return ResultInfo;
			}
			catch (Exception ex)
			{
				HandleError(ex.Message);
				return null;
			}
		}

		public double GetOnShipmentSlotAmount()
		{
			try
			{
				if (TaskIsNotAssigned())
					return 0;

				// Returns 0 when no task is held and when any exception occurs, so 0 alone does
				// not tell these cases from a real zero.
				return DataFetcher.Get<double>(new UrlBuilder(BaseUrl, StoreTaskID, "amount").ToString());
			}
			catch (Exception ex)
			{
				HandleError(ex.Message);
				return 0;
			}
		}

		public bool ExecuteShipment()
		{
			// Executes with a label count of 0.
			return ExecuteShipment(0);
		}

		public bool ExecuteShipment(int labelsCount)
		{
			try
			{
				if (TaskIsNotAssigned())
					return false;

				var urlBuilder = new UrlBuilder(BaseUrl, StoreTaskID, "execute");
				urlBuilder.Append("labelsCount", labelsCount);
				if (!string.IsNullOrEmpty(Settings.DefaultPrinter))
					urlBuilder.Append("printer", Printer);
				bool result = DataFetcher.Post<bool>(urlBuilder.ToString());

				// On success all state is cleared, so a new task must be loaded before any other
				// call. On false the state is kept.
				if (result)
				{
					Offering = null;
					CustomerSlot = null;
					ShipmentSlot = null;
					StoreTask = null;
					return result;
				}

				return result;
			}
			catch (Exception ex)
			{
				HandleError(ex.Message);
				return false;
			}
		}
	}
}
