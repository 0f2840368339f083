/*
 * Handles the coin exchange API response: it writes ticket, stamina and coin balances to
 * PlayerPrefs, keeps the exchange status and town-parts counts for the getters, then notifies the
 * assigned controller. The controller must be set through ItemSubButtonController before a
 * response arrives.
 */
using System;
using System.Collections;
using UnityEngine;

public class CoinExchangeAccess : BaseDataAccess {

    private ItemSubButtonController itemSubButtonController;
    private int exchangeExecuteStatus;
    private int townPartsCount;
    private int townPartsCountMax;

    public ItemSubButtonController ItemSubButtonController{
        set{
            itemSubButtonController = value;
        }
    }

    protected override void ApiFinish(IDictionary receiveData)
    {
        // A null response is ignored. ticket_count and stamina go through double and are then
        // truncated, e.g. 12.0 becomes 12.
        if (receiveData != null) {
            PlayerPrefs.SetInt("ticket_count", (int)Convert.ToDouble(receiveData["ticket_count"]));
            PlayerPrefs.SetInt("stamina", (int)Convert.ToDouble(receiveData ["stamina"]));
            PlayerPrefs.SetInt("exchange_coin", Convert.ToInt32(receiveData ["exchange_coin"]));
            this.exchangeExecuteStatus = Convert.ToInt16(receiveData ["exchange_execute_status"]);
            this.townPartsCount = Convert.ToInt32(receiveData ["town_parts_count"]);
            this.townPartsCountMax = Convert.ToInt32(receiveData ["town_parts_count_max"]);
            itemSubButtonController.FinishExchangeCoinToTowmParts();
        }
    }

    public int GetExchangeExecuteStatus() {
        return exchangeExecuteStatus;
    }

    public int GetTownPartsCount() {
        return townPartsCount;
    }

    public int GetTownPartsCountMax() {
        return townPartsCountMax;
    }

}
