/*
 * Handles the story mission's avatar receive response. A null response returns without touching
 * the controller. Otherwise five counts are saved to PlayerPrefs, and the exchange status is
 * passed to the StoryMissionController, whose finish method then runs.
 */
using UnityEngine;
using System.Collections;
using System;

namespace Story
{
    /// <summary>
    /// ストーリー進捗のアバター受取のAPI
    /// </summary>
    public class AvatarShopDataAccess : BaseDataAccess
    {
        #region Inner
        /// <summary>
        /// Set only through the write-only property below; it is used without a check, so it must
        /// be assigned before a non-null response arrives.
        /// </summary>
        private StoryMissionController controller;

        public StoryMissionController StoryMissionController
        {
            set { this.controller = value; }
        }

        protected override void ApiFinish(IDictionary receiveData)
        {
            if (null == receiveData)
            {
                return;
            }

            PlayerPrefs.SetInt("ticket_count", Convert.ToInt32(receiveData["ticket_count"]));
            PlayerPrefs.SetInt("charge_ticket_count", Convert.ToInt32(receiveData["charge_ticket_count"]));
            PlayerPrefs.SetInt("appli_point", Convert.ToInt32(receiveData["appli_point"]));
            PlayerPrefs.SetInt("exchange_coin", Convert.ToInt32(receiveData["exchange_coin"]));
            PlayerPrefs.SetInt("stock_receivable_count", Convert.ToInt32(receiveData["stock_receivable_count"]));
            // Set before AvatarShopAPI_finish so the controller can read the status inside that
            // call.
            controller.ExchangeExecuteStatus = Convert.ToInt32(receiveData["exchange_execute_status"]);
            controller.AvatarShopAPI_finish();
        }
        #endregion
    }
}
