/*
 * Spawns pooled cars from a set of spawn points, each run by a nested handler that first waits
 * until its point has moved at least deltaToSpawn from where the last car appeared, then counts
 * down a random delay between the min and max times before taking a weighted-random car name from
 * the "PROPS" pool. Awake must run before any handler update, since it builds the handlers, the
 * randomizer and the parent object that every spawned car is placed under so ClearCars can find
 * them.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarSpawner : MonoBehaviour {
	[SerializeField] private float deltaToSpawn;
	[SerializeField] private float minTimeToSpawn;
	[SerializeField] private float maxTimeToSpawn;
	[SerializeField] private Transform[] spawnPointWithOrientation;
	
	private static string[] carNames = new string[]{"VehicleGeneric1", "VehicleGeneric2", "VehicleTaxi", "VehicleTruck1"};
	/// <summary>
	/// Weights pair with carNames by index, and Awake reads both with one counter bounded by
	/// carNames, so this array must be at least as long.
	/// </summary>
	private static int[] spawnWeight = new int[]{10, 10, 50, 5};
	private WeightedRandomizer<string> carSpawnerRandomizer;
	
	private class CarSpawnPointHandler {
		private float durationToSpawn;
		private bool readyToSpawn;
		
		private Vector3 lastSpawnPosition;
		
		private CarSpawner carSpawner;
		private Transform spawnPoint;
		
		public CarSpawnPointHandler(CarSpawner carSpawner, Transform spawnPoint) {
			this.carSpawner = carSpawner;
			this.spawnPoint = spawnPoint;
			Reset();
		}
		
		public void Update() {
			if(readyToSpawn) {
				durationToSpawn -= Time.deltaTime;
				if(durationToSpawn < 0) {
					SpawnCar();
					Reset();
				}
			}
			else if(Vector3.Distance(lastSpawnPosition, spawnPoint.position) >= carSpawner.deltaToSpawn) {
				readyToSpawn = true;
			}
		}
		
		private void SpawnCar() {
			GameObject newCarInstance = ObjectInstanceManager.Instance.GetObject("PROPS", carSpawner.carSpawnerRandomizer.GetNextItem());
			newCarInstance.transform.position = spawnPoint.position;
			newCarInstance.transform.rotation = spawnPoint.rotation;
			
			lastSpawnPosition = newCarInstance.transform.position;
			newCarInstance.transform.parent = carSpawner.carSpawnParent.transform;
		}
		
		private void Reset() {
			// Each countdown gets a fresh draw; with 1 and 3 it might be 2.2 seconds, counted only
			// after the distance check passes.
			durationToSpawn = Random.Range(carSpawner.minTimeToSpawn, carSpawner.maxTimeToSpawn);
			lastSpawnPosition = spawnPoint.position;
			readyToSpawn = false;
		}
	}
	
	private List<CarSpawnPointHandler> spawnPointHandlers;
	
	private GameObject carSpawnParent;
	
	void Awake() {
		spawnPointHandlers = new List<CarSpawnPointHandler>();
		for(int i = 0; i < spawnPointWithOrientation.Length; i++) {
			spawnPointHandlers.Add(new CarSpawnPointHandler(this, spawnPointWithOrientation[i]));
		}
		
		carSpawnerRandomizer = new WeightedRandomizer<string>();
		for(int i = 0; i < carNames.Length; i++) {
			carSpawnerRandomizer.AddItem(carNames[i], spawnWeight[i]);
		}
		
		carSpawnParent = new GameObject("CarSpawnParent");
		carSpawnParent.transform.position = Vector3.zero;
		carSpawnParent.transform.rotation = Quaternion.identity;
	}
	
	public void ClearCars() {
		for(int i = 0; i < carSpawnParent.transform.childCount; i++) {
			ObjectInstanceManager.Instance.StoreObject("PROPS", carSpawnParent.transform.GetChild(i).gameObject);
		}
	}
	
	void Update () {
		for(int i = 0; i < spawnPointHandlers.Count; i++) {
			spawnPointHandlers[i].Update();
		}
	}
}
