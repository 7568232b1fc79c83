/*
 * Draws a scrollable list of coin packs, each with an invisible button over its buy image that
 * asks Billing to purchase the pack's product id. The Billing callback gets whether the pack was
 * paid. If it was, UpdateCoins adds the pack's coins to the stored balance and posts the new total
 * to the server; if not, an alert is shown. OnGUI rebuilds the layout every frame from
 * coinpacklist, and the loading overlay that UpdateCoins turns on blocks the buttons and dragging
 * until the request ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The coin shop, opened from the header and from the kiss shop. Coin packs are paid through the
/// app store's billing; a paid pack adds its coins and stores the new amount on the server.
/// </summary>
public class CoinPurchaseUI : MonoBehaviour
{
	CustomUI UI;
	AlertUI Alert;
	DragablePanel coinpurchasePanel;
	GUISkin skin;
	GUIStyle LabelStyle1, LabelStyle2, LabelStyle3;
	Texture2D coin, buybtn;
	float ypos;

	public struct coinpack
	{
		public int coins;
		public string price;
		public string Extra;
		public string productId;

		public coinpack(int c, string p, string s, string id)
		{
			coins = c;
			price = p;
			Extra = s;
			productId = id;
		}
	}

	/// <summary>
	/// Only productId reaches Billing and only coins changes the balance; price and Extra are
	/// display text.
	/// </summary>
	List<coinpack> coinpacklist = new List<coinpack>{
		new coinpack(500, "$0.99", "", "coins500"),
		new coinpack(1500, "$2.99", "save 10%", "coins1500"),
		new coinpack(5000, "$7.99", "save 20%", "coins5000")
	};

	void OnEnable()
	{
		// Each time the screen opens, it becomes the header's current menu and its name is pushed
		// on the menu stack.
		HeaderMenuUI.currentselectedMenu = HeaderMenuUI.selectedMenu.coinpurchase;
		HeaderMenuUI.Menustack.Add("CoinPurchaseUI");
		UI = new CustomUI();
		Alert = new AlertUI();
		coinpurchasePanel = new DragablePanel();
		skin = (GUISkin)Resources.Load("Skin/CoinPurchase");
		LabelStyle1 = skin.customStyles[0];
		LabelStyle2 = skin.customStyles[1];
		LabelStyle3 = skin.customStyles[2];
		coin = (Texture2D)Resources.Load("Common/Menu/coin");
		buybtn = (Texture2D)Resources.Load("CoinPurchase/buybtn");
		Camera.main.GetComponent<HeaderMenuUI>().enabled = true;
	}

	void OnDisable()
	{
		coinpurchasePanel.Release();
		Camera.main.GetComponent<HeaderMenuUI>().enabled = false;
	}

	void Update()
	{
		coinpurchasePanel.AfterDrag();
	}

	void OnGUI()
	{
		UI.SetMatrix();
		GUI.depth = 20;
		coinpurchasePanel.Begin(new Rect(0f, 0f, 2000f, 100000f));
		ypos = 260f;
		UI.HoverStatus();
		// While loading, while an alert is up or while the game list's disable flag is set, the
		// header, the buttons and dragging are all switched off.
		if(Global.LoadingEnable || GameSelectionUI.disable || Alert.Enable)
		{
			GameSelectionUI.headerDisable = true;
			UI.disable = true;
			coinpurchasePanel.dragEnable = false;
		}
		else
		{
			GameSelectionUI.headerDisable = false;
			// Buttons are ignored while a drag is under way, so lifting a finger after scrolling
			// does not buy a pack.
			UI.disable = coinpurchasePanel.dragStart;
			coinpurchasePanel.dragEnable = true;
		}

		UI.DrawTexture(new Rect(21.5f, ypos, 677f, 97f), Global.PanelHeader);
		UI.Label(new Rect(21.5f, ypos, 677f, 97f), "Get Coins", LabelStyle2);
		ypos += 97;
		for(int i = 0; i < coinpacklist.Count; i++)
		{
			// Copied into a local so that each button's lambda keeps its own pack instead of
			// reading the loop variable later.
			coinpack pack = coinpacklist[i];
			UI.Button(new Rect(525f, ypos + 30f, 150, 90f), "", GUIStyle.none, true, () => {
				Billing.Purchase(pack.productId, paid => {
					if(paid)
						StartCoroutine(UpdateCoins(pack.coins));
					else
						Alert.Intialise("The purchase did not go through.", AlertUI.AlertType.Ok, null);
				});
			}, true);
			UI.DrawTexture(new Rect(21.5f, ypos, 677f, 150f), Global.Panelbox);
			UI.DrawTexture(new Rect(21.5f, ypos - 4, 677f, 4f), Global.PanelSectionLine);
			UI.DrawTexture(new Rect(40, ypos + 44, 62, 61), coin);
			UI.DrawTexture(new Rect(525f, ypos + 30f, 150, 90f), buybtn);
			UI.Label(new Rect(525f, ypos + 30f, 150, 90f), pack.price, LabelStyle2);
			UI.Label(new Rect(200, ypos + 40, 320, 50), pack.coins + " Coins", LabelStyle1);
			UI.Label(new Rect(200, ypos + 90, 320, 40), pack.Extra, LabelStyle3);
			ypos += 150;
		}
		// The scroll range is the content height beyond one screen in GUI units. With three packs
		// ypos ends at 807, so PanelSize is 857 minus Screen.height / UI.ratio.
		coinpurchasePanel.PanelSize = ypos + 50 - Screen.height / UI.ratio;
		coinpurchasePanel.End();

		if(Alert.Enable)
			Alert.Rendrer();
	}

	/// <summary>
	/// Adds a paid pack's coins and stores the new amount on the server.
	/// </summary>
	IEnumerator UpdateCoins(int coins)
	{
		Global.LoadingEnable = true;
		Global.Loadingtxt = "Getting Coins";
		// The stored balance is raised first, and the server gets the new total rather than the
		// increment: a stored 200 plus a 1500 pack sends iCoins 1700.
		PlayerPrefs.SetInt("UserCoins", PlayerPrefs.GetInt("UserCoins") + coins);
		WWWForm form = new WWWForm();
		form.AddField("user_id", PlayerPrefs.GetString("UserID"));
		form.AddField("iCoins", PlayerPrefs.GetInt("UserCoins"));
		WWW w = new WWW(Global.serverName + "/ws/?c=user&func=updatecoins", form);
		yield return w;
		if(w.error != null)
			Alert.Intialise("Something went wrong.", AlertUI.AlertType.Ok, null);
		else
			Global.SoundManager.SendMessage("playcoingoldSound");
		// The overlay is cleared after either outcome, so the next OnGUI enables the buttons
		// again.
		Global.LoadingEnable = false;
		Global.Loadingtxt = string.Empty;
	}
}
