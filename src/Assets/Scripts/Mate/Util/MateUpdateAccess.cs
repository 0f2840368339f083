using UnityEngine;
using System.Collections;

using System;
using System.Collections.Generic;

/// <summary>
/// Sends friend-state updates. Each *Api method sets CallApi, CallbackFunction and SendData, then
/// calls ApiBegin(false). The matching *Finish callback stores the returned status and hands
/// control to the MateListManager.
/// </summary>
public class MateUpdateAccess : BaseDataAccess
{

   // 友達状態を更新：要請API
   private const string ApiNameMateRequestDemand = "mate_request_demand_api";
   // 友達状態を更新：取下げるAPI
   private const string ApiNameMateRequestDrop = "mate_request_drop_api";
   // 友達状態を更新：承認するAPI
   private const string ApiNameMateRequestAccept = "mate_request_accept_api";
   // 友達状態を更新：拒否するAPI
   private const string ApiNameMateRequestRefuse = "mate_request_refuse_api";
   // 友達状態を更新：解除API
   private const string ApiNameMateRequestReject = "mate_request_reject_api";

   // API送信キー：相手SNSID
   private const string ApiSendDataKeyId = "sns_id";
   // API送信キー：更新したい友達リクエストID
   private const string ApiSendDataKeyUpdateId = "update_id";

   // API受け取りキー：相手SNSID
   private const string ApiRecieveDataKeyId = "sns_id";
   // API受け取りキー：友達リクエストID
   private const string ApiRecieveDataKeyUMateRequestId = "u_mate_request_id";
   // API受け取りキー：要請ステータス
   private const string ApiRecieveDataKeyDemandStatus = "demand_status";
   // API受け取りキー：取下げるステータス
   private const string ApiRecieveDataKeyDropStatus = "drop_status";
   // API受け取りキー：承認するステータス
   private const string ApiRecieveDataKeyAcceptStatus = "accept_status";
   // API受け取りキー：拒否するステータス
   private const string ApiRecieveDataKeyRefuseStatus = "refuse_status";
   // API受け取りキー：解除ステータス
   private const string ApiRecieveDataKeyRejectStatus = "reject_status";
   /// <summary>
   /// 友達の待機数キー
   /// </summary>
   private const string ApiRecieveDataKeyMateWaitCount = "mate_wait_count";

   /// <summary>
   /// 要請の結果（demand_status）
   /// </summary>
   public enum MateRequestDemandResult
   {
      /// <summary>
      /// Members start at 1 so they match the integer demand_status the server returns (AlreadyMate
      /// = 2). The status properties are plain ints, so compare them against a cast of these
      /// members.
      /// </summary>
      Success = 1,
      AlreadyMate
   }

   /// <summary>
   /// 取下げの結果（drop_status）
   /// </summary>
   public enum MateRequestDropResult
   {
      Success = 1,
      NotExits
   }

   /// <summary>
   /// 承認の結果（accept_status）
   /// </summary>
   public enum MateRequestAcceptResult
   {
      /// <summary>
      /// The values follow on implicitly: NotExits 2, Error 3, OverOwn 4, OverTarget 5, AlreadyMate
      /// 6. Inserting a member shifts every later value.
      /// </summary>
      Success = 1,
      NotExits,
      Error,
      OverOwn,
      OverTarget,
      AlreadyMate
   }

   /// <summary>
   /// 拒否の結果（refuse_status）
   /// </summary>
   public enum MateRequestRefuseResult
   {
      Success = 1,
      NotExits
   }

   /// <summary>
   /// 解除の結果（reject_status）
   /// </summary>
   public enum MateRequestRejectResult
   {
      Success = 1,
      NotExits
   }

   //  管理オブジェクトへの参照
   private MateListManager mateListManager;

   /// <summary>
   /// Gets or sets the demand status.
   /// </summary>
   /// <value>The demand status.</value>
   public int DemandStatus  { get; set; }

   /// <summary>
   /// Gets or sets the drop status.
   /// </summary>
   /// <value>The drop status.</value>
   public int DropStatus { get; set; }

   /// <summary>
   /// Gets or sets the accept status.
   /// </summary>
   /// <value>The accept status.</value>
   public int AcceptStatus { get; set; }

   /// <summary>
   /// Gets or sets the refuse status.
   /// </summary>
   /// <value>The refuse status.</value>
   public int RefuseStatus { get; set; }

   /// <summary>
   /// Gets or sets the reject status.
   /// </summary>
   /// <value>The reject status.</value>
   public int RejectStatus { get; set; }

   /// <summary>
   /// Gets or sets the mate wait count.
   /// </summary>
   /// <value>The mate wait count.</value>
   public int MateWaitCount { get; set; }

   /// <summary>
   /// Gets or sets the mate list manager.
   /// </summary>
   /// <value>The mate list manager.</value>
   public MateListManager MateListManager
   {
      // This is write-only. It must be assigned before any *Finish callback runs, because every
      // callback dereferences mateListManager.
      set { this.mateListManager = value; }
   }

   /// <summary>
   /// Does nothing. Each request's response is taken by the CallbackFunction that request assigns.
   /// </summary>
   protected override void ApiFinish(IDictionary receiveData)
   {

   }

   /// <summary>
   /// 要請するAPI
   /// </summary>
   /// <param name='mateParam'>データ</param>
   public void MateRequestDemandApi(IDictionary mateParam)
   {

      // All three fields are set before ApiBegin, so the request goes out with this call's name,
      // callback and data.
      CallApi = ApiNameMateRequestDemand;
      // コールバックファンクションを作る
      CallbackFunction = MateRequestDemandFinish;
      // 送信データ作成
      IDictionary sendData = new Dictionary<string, object>();
      // Demand, like reject, sends the partner's sns_id under the same key it was read from. Drop,
      // accept and refuse send a request id as update_id instead.
      sendData[ApiSendDataKeyId] = mateParam[ApiSendDataKeyId];
      SendData = sendData;
      ApiBegin(false);
   }

   /// <summary>
   /// 要請した後のコールバック
   /// </summary>
   /// <param name='receiveData'>受け取りデータ</param>
   public void MateRequestDemandFinish(IDictionary receiveData)
   {
      // A null response stores nothing and leaves the manager uninformed.
      if (null != receiveData)
      {
         // 今後の処理を行うためにマネージャーに処理を移譲
         DemandStatus = Convert.ToInt16(receiveData[ApiRecieveDataKeyDemandStatus]);

         // The status is stored before the manager is told, so the manager can read DemandStatus.
         // A missing key converts to 0, which matches no result member.
         mateListManager.DemandMateFinish();
      }

   }

   /// <summary>
   /// 取下げるAPI
   /// </summary>
   /// <param name='mateParam'>データ</param>
   public void MateRequestDropApi(IDictionary mateParam)
   {

      CallApi = ApiNameMateRequestDrop;
      // コールバックファンクションを作る
      CallbackFunction = MateRequestDropFinish;
      // 送信データ作成
      IDictionary sendData = new Dictionary<string, object>();
      // The caller's dictionary must carry the request under u_mate_request_id. It is re-keyed to
      // update_id for sending.
      sendData[ApiSendDataKeyUpdateId] = mateParam[ApiRecieveDataKeyUMateRequestId];
      SendData = sendData;
      ApiBegin(false);
   }

   /// <summary>
   /// 取下げた後のコールバック
   /// </summary>
   /// <param name='receiveData'>受け取りデータ</param>
   public void MateRequestDropFinish(IDictionary receiveData)
   {
      if (null != receiveData)
      {
         // 今後の処理を行うためにマネージャーに処理を移譲
         DropStatus = Convert.ToInt16(receiveData[ApiRecieveDataKeyDropStatus]);
         mateListManager.DropMateFinish();

      }

   }

   /// <summary>
   /// 承認するAPI
   /// </summary>
   /// <param name='mateParam'>データ</param>
   public void MateRequestAcceptApi(IDictionary mateParam)
   {

      CallApi = ApiNameMateRequestAccept;
      // コールバックファンクションを作る
      CallbackFunction = MateRequestAcceptFinish;
      // 送信データ作成
      IDictionary sendData = new Dictionary<string, object>();
      sendData[ApiSendDataKeyUpdateId] = mateParam[ApiRecieveDataKeyUMateRequestId];
      SendData = sendData;
      ApiBegin(false);
   }

   /// <summary>
   /// 承認した後のコールバック
   /// </summary>
   /// <param name='receiveData'>受け取りデータ</param>
   public void MateRequestAcceptFinish(IDictionary receiveData)
   {
      if (null != receiveData)
      {
         // 今後の処理を行うためにマネージャーに処理を移譲
         AcceptStatus = Convert.ToInt16(receiveData[ApiRecieveDataKeyAcceptStatus]);

         // Only accept and refuse responses refresh MateWaitCount. Demand, drop and reject leave
         // it unchanged.
         this.MateWaitCount = Convert.ToInt16(receiveData[ApiRecieveDataKeyMateWaitCount]);

         // Status and wait count are both set before the manager is notified.
         mateListManager.AcceptMateFinish();
      }
   }

   /// <summary>
   /// 拒否するAPI
   /// </summary>
   /// <param name='mateParam'>データ</param>
   public void MateRequestRefuseApi(IDictionary mateParam)
   {

      CallApi = ApiNameMateRequestRefuse;
      // コールバックファンクションを作る
      CallbackFunction = MateRequestRefuseFinish;
      // 送信データ作成
      IDictionary sendData = new Dictionary<string, object>();
      sendData[ApiSendDataKeyUpdateId] = mateParam[ApiRecieveDataKeyUMateRequestId];
      SendData = sendData;
      ApiBegin(false);
   }

   /// <summary>
   /// 拒否した後のコールバック
   /// </summary>
   /// <param name='receiveData'>受け取りデータ</param>
   public void MateRequestRefuseFinish(IDictionary receiveData)
   {
      if (null != receiveData)
      {
         // 今後の処理を行うためにマネージャーに処理を移譲
         RefuseStatus = Convert.ToInt16(receiveData[ApiRecieveDataKeyRefuseStatus]);

         this.MateWaitCount = Convert.ToInt16(receiveData[ApiRecieveDataKeyMateWaitCount]);

         mateListManager.RefuseMateFinish();

      }



   }

   /// <summary>
   /// 解除API
   /// </summary>
   /// <param name='mateParam'>データ</param>
   public void MateRequestRejectApi(IDictionary mateParam)
   {
      CallApi = ApiNameMateRequestReject;
      // コールバックファンクションを作る
      CallbackFunction = MateRequestRejectFinish;
      // 送信データ作成
      IDictionary sendData = new Dictionary<string, object>();
      // Reject identifies the partner by sns_id, not by a request id.
      sendData[ApiSendDataKeyId] = mateParam[ApiSendDataKeyId];
      SendData = sendData;
      ApiBegin(false);
   }

   /// <summary>
   /// 解除した後のコールバック
   /// </summary>
   /// <param name='receiveData'>受け取りデータ</param>
   public void MateRequestRejectFinish(IDictionary receiveData)
   {
      if (null != receiveData)
      {

         // 今後の処理を行うためにマネージャーに処理を移譲
         RejectStatus = Convert.ToInt16(receiveData[ApiRecieveDataKeyRejectStatus]);

         // The reject result is handed to DissolveMateFinish.
         mateListManager.DissolveMateFinish();

      }


   }
}
