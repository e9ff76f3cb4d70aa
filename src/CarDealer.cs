/*
 * Sells a car the player drives into this trigger: entering it opens the sell prompt, and SellCar,
 * run on confirming, unpauses, hides the prompt and pays the car's CarReward.
 */
using UnityEngine;

public class CarDealer : MonoBehaviour {
	
	public void OnTriggerEnter(Collider collider)
	{
		if(collider.CompareTag("PlayerCollider") && Player.instance.IsDriving)
		{
			MainManager.instance.SellCarPop();
		}
	}

	public void SellCar()
	{
		MainManager.instance.Paused = false;
		MainManager.instance.sellCarPop.SetActive(false);
		GameObject sellCar = MainManager.instance.CurrentPlayerGameObject;
		// The car in Player.instance.PlayerCar is never sold; for it the prompt just closes.
		if (sellCar != Player.instance.PlayerCar)
		{
			for(int i = 0; i < MainManager.instance.PlayerCars.Count; i++)
			{
				if(MainManager.instance.PlayerCars[i] == sellCar)
				{
					Player.instance.ExitCar();
					Destroy(MainManager.instance.PlayerCars[i]);
					MainManager.instance.PlayerCars.RemoveAt(i);
				}
			}
			MainManager.instance.AddSoftCurrency(sellCar.GetComponent<PlayerCar>().CarReward);
		}
	}
}
