/*
 * Sells point packs through Unibiller. Start hooks its ready and purchase-complete events,
 * initialises it and caches the purchasable items. Buy_Point stores the chosen index in buy_number
 * and starts buying items[index]. When a purchase completes, onPurchased turns that stored index
 * into points and adds them to the saved GAIN_KILL_POINT; it goes by the stored index, not by the
 * item delivered. Button_Back asks the main camera to move to GroupFight_Scene_Main.
 */
using UnityEngine;

[System.Serializable]
public class PointShop : MonoBehaviour{
	
	PurchasableItem[] items;
	
	public object buy_number;
	
	public PointShop (){
	}

	public virtual void  Start (){
		
		Unibiller.onBillerReady += this.onInitialised;
		Unibiller.onPurchaseComplete += this.onPurchased;
		
		Unibiller.Initialise();
		
		items = Unibiller.AllPurchasableItems;
		
		Debug.Log("items: " + items.Length);

	}
	
	public virtual void  Update (){
		
	}
	
	public virtual void  onInitialised ( UnibillState result  ){
		
		Debug.Log("result: " + result);
	}
	
	public virtual void  onPurchased ( PurchasableItem item  ){
		
		Debug.Log("onPurchased: " + item.Id);
			
		int point = 0;
			
		// Indexes 0 to 9 map to fixed amounts, and a null buy_number or any other value adds 0;
		// e.g. index 2 with 1000 already saved stores 21000.
		if(Equals(buy_number, 0))
			point = 5000;
		else if(Equals(buy_number, 1))
			point = 12000;
		else if(Equals(buy_number, 2))
			point = 20000;
		else if(Equals(buy_number, 3))
			point = 30000;
		else if(Equals(buy_number, 4))
			point = 50000;
		else if(Equals(buy_number, 5))
			point = 600000;
		else if(Equals(buy_number, 6))
			point = 1300000;
		else if(Equals(buy_number, 7))
			point = 2100000;
		else if(Equals(buy_number, 8))
			point = 3100000;
		else if(Equals(buy_number, 9))
			point = 5100000;
		
		point = point + PlayerPrefs.GetInt("GAIN_KILL_POINT");
		
		Debug.Log("save_point: " + point);
		
		PlayerPrefs.SetInt("GAIN_KILL_POINT" , point );
		
	}
	
	
	public virtual void  Buy_Point ( int _buy_number  ){
		
		buy_number = _buy_number;		
		Unibiller.initiatePurchase(items[_buy_number]);

	}

	public virtual void  Button_Back (){
		
		Camera.main.SendMessage("Move_Scene","GroupFight_Scene_Main" , SendMessageOptions.DontRequireReceiver);
	}
	
	
	public virtual void Main (){
	}
}
