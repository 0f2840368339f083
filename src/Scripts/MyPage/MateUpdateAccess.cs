/*
 * Sends a mate-request change to the server and reports the result to MateListManager. Each of the
 * five ...Api methods sets CallApi, points CallbackFunction at its own ...Finish handler, builds
 * SendData from the mate record and calls ApiBegin. The handler then stores the returned status in
 * a property and calls the matching method on the manager. Demand and reject identify the mate by
 * the record's sns_id, while drop, accept and refuse send its u_fes_mate_request_id as update_id.
 * The MateListManager setter has to be assigned before a response comes back, because every
 * handler calls into it.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using Dalsanix.Mate;

namespace Dalsanix.Mate
{
	/// <summary>
	/// 仲間のステータス更新API
	/// </summary>
	public class MateUpdateAccess : BaseDataAccess 
    {
		private const string ApiNameMateRequestReject = "dalsanix_mate_request_reject_api";
		private const string ApiNameMateRequestDemand = "dalsanix_mate_request_demand_api";
        private const string ApiNameMateRequestDrop = "dalsanix_mate_request_drop_api";
        private const string ApiNameMateRequestAccept = "dalsanix_mate_request_accept_api";
        private const string ApiNameMateRequestRefuse = "dalsanix_mate_request_refuse_api";

		/// <summary>
		/// The same key name serves both as the send key and as the key read from mateParam.
		/// </summary>
		private const string ApiSendDataKeyId = "sns_id";

		private const string ApiSendDataKeyUpdateId = "update_id";

		private const string ApiRecieveDataKeyId = "sns_id";

		/// <summary>
		/// This is the key of the request id inside mateParam, which is forwarded as update_id.
		/// </summary>
		private const string ApiRecieveDataKeyUMateRequestId = "u_fes_mate_request_id";

		private const string ApiRecieveDataKeyDemandStatus = "demand_status";
		private const string ApiRecieveDataKeyDropStatus = "drop_status";
		private const string ApiRecieveDataKeyAcceptStatus = "accept_status";
		private const string ApiRecieveDataKeyRefuseStatus = "refuse_status";
        private const string ApiRecieveDataKeyRejectStatus = "reject_status";
        private const string ApiRecieveDataKeyMateWaitCount = "mate_wait_count";

        private MateListManager mateListManager = null;

        /// <summary>
        /// Write-only; the manager can be set here but not read back.
        /// </summary>
        public MateListManager MateListManager
        {
            set { this.mateListManager = value; }
        }

        /// <summary>
        /// Each of these is written only by its Finish handler, just before the manager is called,
        /// so the manager sees the new value when its ...Finish method runs.
        /// </summary>
        public int DemandStatus { get; set; }
        public int DropStatus { get; set; }
        public int AcceptStatus { get; set; }
        public int RefuseStatus { get; set; }
        public int RejectStatus { get; set; }
        public int MateWaitCount { get; set; }


        /// <summary>
        /// Left empty, because every request in this class assigns CallbackFunction to its own
        /// handler, which does the work.
        /// </summary>
        protected override void ApiFinish(IDictionary receiveData)
        {}

        /// <summary>
        /// 仲間契約申請API
        /// </summary>
        public void MateRequestDemandApi(IDictionary mateParam)
        {
            this.CallApi = ApiNameMateRequestDemand;
            // Directs this request's response handling to MateRequestDemandFinish before sending.
            this.CallbackFunction = this.MateRequestDemandFinish;
            IDictionary sendData = new Dictionary<string, object>() {
                { ApiSendDataKeyId, mateParam[ApiSendDataKeyId] }
            };
            this.SendData = sendData;
            this.ApiBegin(false);
        }

        public void MateRequestDemandFinish(IDictionary receiveData)
        {
            // On a null response the status keeps its old value and the manager is not called.
            if (receiveData != null)
            {
                // The status is read as a 16-bit value and widened into the int property.
                this.DemandStatus = System.Convert.ToInt16(receiveData[ApiRecieveDataKeyDemandStatus]);
                this.mateListManager.DemandMateFinish();
            }
        }

        /// <summary>
        /// 仲間契約申請取下げAPI
        /// </summary>
        public void MateRequestDropApi(IDictionary mateParam)
        {
            this.CallApi = ApiNameMateRequestDrop;
            this.CallbackFunction = this.MateRequestDropFinish;
            // Drop, accept and refuse identify the pending request by its id rather than by the
            // mate's sns_id.
            IDictionary sendData = new Dictionary<string, object>() {
                { ApiSendDataKeyUpdateId, mateParam[ApiRecieveDataKeyUMateRequestId] }
            };
            this.SendData = sendData;
            this.ApiBegin(false);
        }

        public void MateRequestDropFinish(IDictionary receiveData)
        {
            if (receiveData != null)
            {
                this.DropStatus = System.Convert.ToInt16(receiveData[ApiRecieveDataKeyDropStatus]);
                this.mateListManager.DropMateFinish();
            }
        }

        /// <summary>
        /// 仲間契約承認API
        /// </summary>
        public void MateRequestAcceptApi(IDictionary mateParam)
        {
            this.CallApi = ApiNameMateRequestAccept;
            this.CallbackFunction = this.MateRequestAcceptFinish;
            IDictionary sendData = new Dictionary<string, object>() {
                { ApiSendDataKeyUpdateId, mateParam[ApiRecieveDataKeyUMateRequestId] }
            };
            this.SendData = sendData;
            this.ApiBegin(false);
        }

        public void MateRequestAcceptFinish(IDictionary receiveData)
        {
            if (receiveData != null)
            {
                this.AcceptStatus = System.Convert.ToInt16(receiveData[ApiRecieveDataKeyAcceptStatus]);
                // Accept and refuse also refresh MateWaitCount from the response.
                this.MateWaitCount = System.Convert.ToInt16(receiveData[ApiRecieveDataKeyMateWaitCount]);
                this.mateListManager.AcceptMateFinish();
            }
        }

        /// <summary>
        /// 仲間契約拒否API
        /// </summary>
        public void MateRequestRefuseApi(IDictionary mateParam)
        {
            this.CallApi = ApiNameMateRequestRefuse;
            this.CallbackFunction = this.MateRequestRefuseFinish;
            IDictionary sendData = new Dictionary<string, object>() {
                { ApiSendDataKeyUpdateId, mateParam[ApiRecieveDataKeyUMateRequestId] }
            };
            this.SendData = sendData;
            this.ApiBegin(false);
        }

        public void MateRequestRefuseFinish(IDictionary receiveData)
        {
            if (receiveData != null)
            {
                this.RefuseStatus = System.Convert.ToInt16(receiveData[ApiRecieveDataKeyRefuseStatus]);
                this.MateWaitCount = System.Convert.ToInt16(receiveData[ApiRecieveDataKeyMateWaitCount]);
                this.mateListManager.RefuseMateFinish();
            }
        }

        /// <summary>
        /// 仲間契約解除API
        /// </summary>
        public void MateRequestRejectApi(IDictionary mateParam)
        {
            this.CallApi = ApiNameMateRequestReject;
            this.CallbackFunction = this.MateRequestRejectFinish;
            // Reject sends the mate's sns_id, as demand does.
            IDictionary sendData = new Dictionary<string, object>() {
                { ApiSendDataKeyId, mateParam[ApiSendDataKeyId] }
            };
            this.SendData = sendData;
            this.ApiBegin(false);
        }

        public void MateRequestRejectFinish(IDictionary receiveData)
        {
            if (receiveData != null)
            {
                this.RejectStatus = System.Convert.ToInt16(receiveData[ApiRecieveDataKeyRejectStatus]);
                // A reject result is reported through DissolveMateFinish.
                this.mateListManager.DissolveMateFinish();
            }
        }
	}
}
