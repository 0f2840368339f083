using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Carries the item selection, search type, wall command type and default wall data across a scene
/// load. It is kept only while scene 37 is loaded.
/// </summary>
public class ItemData : MonoBehaviour {
	private IDictionary		defaultWallData;
	private IDictionary		selectItemData;
	private int				selectItemSearchType;
	private int				selectWallCommandType;

	/// <summary>
	/// Awake
	/// </summary>
	void Awake() {
		// Keeps this object alive through the next scene load, so values set before it are still
		// readable afterwards.
		DontDestroyOnLoad (gameObject);
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Raises the level was loaded event.
	/// </summary>
	/// <param name="sceneLevel">Scene level.</param>
	void OnLevelWasLoaded(int sceneLevel) {
		// Only scene index 37 keeps this object. Any other scene destroys it, and the stored
		// selection is lost with it.
		switch (sceneLevel) {
			case 37:
				break;
			default:
				Destroy (gameObject);
				break;
		}
	}

	/// <summary>
	/// Sets the select item data.
	/// </summary>
	/// <param name="itemData">Item data.</param>
	public void SetSelectItemData(IDictionary itemData) {
		selectItemData = itemData;
	}

	/// <summary>
	/// Gets the select item data.
	/// </summary>
	/// <returns>The select item data.</returns>
	public IDictionary GetSelectItemData() {
		return selectItemData;
	}

	/// <summary>
	/// Sets the select item search type.
	/// </summary>
	/// <param name="type">Type.</param>
	public void SetSelectItemSearchType(int type) {
		selectItemSearchType = type;
	}

	/// <summary>
	/// Gets the selectitemsearch type.
	/// </summary>
	/// <returns>The selectitemsearch type.</returns>
	public int GetSelectItemsearchType() {
		return selectItemSearchType;
	}

	/// <summary>
	/// Sets the select wall command type.
	/// </summary>
	/// <param name="type">Type.</param>
	public void SetSelectWallCommandType(int type) {
		selectWallCommandType = type;
	}

	/// <summary>
	/// Gets the select wall command type.
	/// </summary>
	/// <returns>The select wall command type.</returns>
	public int GetSelectWallCommandType() {
		return selectWallCommandType;
	}

	/// <summary>
	/// Sets the default wall data.
	/// </summary>
	/// <param name="data">Data.</param>
	public void SetDefaultWallData(IDictionary data) {
		defaultWallData = data;
	}

	/// <summary>
	/// Gets the default wall data.
	/// </summary>
	/// <returns>The default wall data.</returns>
	public IDictionary GetDefaultWallData() {
		return defaultWallData;
	}
}
