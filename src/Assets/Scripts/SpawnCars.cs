/*
 * Keeps a population of cars on this object's IsoMap. Start creates initial cars with
 * InitLocation(true) and SetRandom. A coroutine then runs every frequency seconds, drops destroyed
 * cars, and adds one with InitLocation(false) whenever fewer than initial remain.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpawnCars : MonoBehaviour {
	private IsoMap map;
	public Car car;
	public float frequency;
	public int initial;
	private List<Car> cars;
	// Use this for initialization
	void Start () {
		cars = new List<Car>();
		map = GetComponent<IsoMap>();
		for(int i = 0; i < initial; i++)
		{
			Car clone = (Car)Instantiate(car);
			clone.map = map;
			clone.InitLocation(true);
			clone.SetRandom();
			cars.Add(clone);
		}
		if(map != null && frequency != 0)
		{
			StartCoroutine(SpawnCar());
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	IEnumerator SpawnCar()
	{
		while(true)
		{
			List<Car> newCars = new List<Car>();
			for(int i = 0; i < cars.Count; i++)
			{
				// Destroyed Unity objects compare equal to null, so cars removed elsewhere drop
				// out here.
				if(cars[i] != null)
				{
					newCars.Add(cars[i]);
				}
			}
			cars = newCars;
			if(cars.Count < initial)
			{
				Car clone = (Car)Instantiate(car);
				clone.map = map;
				clone.InitLocation(false);
				cars.Add(clone);
			}
			yield return new WaitForSeconds(frequency);
		}
	}
}
