/*
 * Holds one generation of cars and the ordered checkpoints, and scores every enabled car on each
 * physics step by its progress along the track. The reward is rewardFromStart of the last
 * checkpoint reached plus a linear share of the next one, using values prepared by TrackSpawner.
 * Cars that stop gaining reward use up their TTL and are disabled at zero. Once no car is enabled
 * the generation is over, and Restart breeds the next one from the two leading evolvable cars.
 * SetCheckpoints must be called before SpawnCars.
 */
using UnityEngine;

public class CarManager
{
    Checkpoint[] checkpoints;
    RaceCar[] raceCars;
    /// <summary>
    /// Step allowance a car can spend without progress; a new car starts with three times this.
    /// </summary>
    public readonly int INITIAL_TTL = 100;
    /// <summary>
    /// Smallest gain over the stored fitness that counts as progress.
    /// </summary>
    public readonly float REWARD_OFFSET = .0004f;
    public readonly float PERCENT_WRST = .10f;

    /// <summary>
    /// number of cars
    /// </summary>
    public int carTotal
    {
        get { return raceCars.Length; }
    }

    public void SetCheckpoints(Checkpoint[] points)
    {
        checkpoints = points;
    }

    /// <summary>
    /// Stores the start pose and TTL on RaceCar statics so later resets can use them. Cars passed
    /// in are reused in order. Missing slots are filled with new instances of the car model, which
    /// get AIMovement if they lack it and a generated name. Returns the car in slot 0 as the first
    /// best car.
    /// </summary>
    public RaceCar SpawnCars(int carAmount, Vector3 startPos, Quaternion startRot, RaceCar[] cars = null)
    {
        RaceCar.startPos = startPos;
        RaceCar.startRot = startRot;
        RaceCar.INITIAL_TTL = INITIAL_TTL;
        if(carAmount < PreferenceValues.totalEvolvers)
        {
            throw new System.ArgumentException("Number of cars needs to be more then the total evolvers");
        }
        if(cars == null)
        {
            cars = new RaceCar[0];
        }
        if (cars.Length != carAmount)
        {
            raceCars = new RaceCar[carAmount];
            if(cars.Length > carAmount)
            {
                for (int i = 0; i < raceCars.Length; i++)
                {
                    raceCars[i] = cars[i];
                }
            }
            else
            {
                for (int i = 0; i < cars.Length; i++)
                {
                    raceCars[i] = cars[i];
                }

                for (int i = cars.Length; i < raceCars.Length; i++)
                {
                    GameObject newCar = Object.Instantiate(PreferenceValues.carModel);
                    if (newCar.GetComponent<AIMovement>() == null)
                    {
                        newCar.AddComponent<AIMovement>();
                    }
                    newCar.transform.position = startPos;
                    newCar.transform.rotation = startRot;
                    newCar.name = NameGenerator.generateName();

                    // Each new car gets one completion-time slot per checkpoint and is marked as a
                    // breeding candidate.
                    raceCars[i] = new RaceCar(checkpoints.Length, newCar.GetComponent<CarController>(), true);
                    raceCars[i].carIndex = i;                    
                    raceCars[i].car.enabled = true;
                }
            }
        }

        return raceCars[0];
    }

    /// <summary>
    /// The result is true only when no car is still enabled, meaning the generation is over.
    /// </summary>
    public bool CheckCarPositions(ref RaceCar bestActiveCar)
    {
        bool allStopped = true;
        for (int i = 0; i < carTotal; i++)
        {
            RaceCar carToCheck = raceCars[i];
            if (carToCheck.car.enabled)
            {
                allStopped = false;
                carToCheck.timeOnCheckpoint += Time.deltaTime;
                carToCheck.car.fitness = GetRewardSoFar(carToCheck);
                // At most one swap per car per call, so a car that jumps several places climbs one
                // slot per step.
                CheckCarPlace(i);

                // TTL only drops inside GetRewardSoFar, so a car is stopped on the step its TTL
                // reaches zero.
                if (carToCheck.TTL <= 0)
                {
                    carToCheck.car.enabled = false;
                    continue;
                }
                else if (!bestActiveCar.car.enabled || bestActiveCar.car.fitness < carToCheck.car.fitness)
                {
                    // A disabled best car is replaced by any active car; otherwise the higher
                    // fitness wins, and the camera is told each time.
                    bestActiveCar = carToCheck;
                    CameraManager.SetBestCar(bestActiveCar);
                }
            }

        }

        if (allStopped)
        {
            return true;
        }

        return false;
    }

    public void Restart()
    {
        BreedCars();
    }



    /// <summary>
    /// lastCheckpoint is the index of the next checkpoint to reach. Inside capture distance the car
    /// advances, its time on that leg is stored, and the reward is recomputed, so close checkpoints
    /// can all be passed in one call. Past the last checkpoint the car is stopped with reward 1,
    /// which equals the last rewardFromStart.
    /// </summary>
    private float GetRewardSoFar(RaceCar cartocheck)
    {
        int next;
        if ((next = cartocheck.lastCheckpoint) >= checkpoints.Length)
        {
            cartocheck.car.enabled = false;
            return 1;
        }

        float disToCurrent = Vector3.Distance(checkpoints[next].transform.position, cartocheck.car.transform.position);
        float capture = checkpoints[next].captureDistance;
        if (disToCurrent <= capture)
        {
            cartocheck.lastCheckpoint++;
            cartocheck.completeTimes[cartocheck.lastCheckpoint - 1] = cartocheck.timeOnCheckpoint;
            cartocheck.timeOnCheckpoint = 0f;
            return GetRewardSoFar(cartocheck);
        }

        // Example: previous rewardFromStart 0.4, a 20-unit leg worth 0.1, car 5 units away gives
        // 0.4 + (20-5)/20*0.1 = 0.475.
        float rewardSoFar = checkpoints[next - 1].rewardFromStart + checkpoints[next].PercentComplete(disToCurrent);
        // car.fitness still holds the previous step's reward here; without enough gain the TTL
        // drops by one.
        if (cartocheck.car.fitness + REWARD_OFFSET <= rewardSoFar)
        {
            cartocheck.ResetTTL();
        }
        else
        {
            cartocheck.TickDown();
        }
        return rewardSoFar;
    }

    private void CheckCarPlace(int carindex)
    {
        if (carindex > 0 && raceCars[carindex].car.fitness > raceCars[carindex - 1].car.fitness)
        {
            RaceCar temp = raceCars[carindex - 1];
            raceCars[carindex - 1] = raceCars[carindex];
            raceCars[carindex - 1].carIndex--;
            raceCars[carindex] = temp;
            raceCars[carindex].carIndex++;
        }
    }

    /// <summary>
    /// The parents are the first two evolvable cars in the current order. Slots 0 and 1 are reset
    /// and keep their brains. Every later car with AIMovement gets a crossbred child brain, and
    /// every later car has " .jr" added to its name. All cars are enabled again and moved back to
    /// the start pose.
    /// </summary>
    private RaceCar[] BreedCars(RaceCar[] cars = null)
    {
        if (cars == null)
        {
            cars = raceCars;
        }
        RaceCar[] bestCars = GetBestXAICars(null, 2);
        RaceCar[] newCars = new RaceCar[carTotal];
        Brain firstParent = bestCars[0].car.brain;
        Brain secondParent = bestCars[1].car.brain;
        for (int i=0; i<bestCars.Length; i++)
        {
            RaceCar car = cars[i];
            car.car.enabled = true;
            car.ResetValues();
            cars[i] = car;
            cars[i].carIndex = i;

        }
        for (int i = bestCars.Length; i < carTotal; i++)
        {
            RaceCar car = cars[i];
            car.car.enabled = true;
            if (car.car.gameObject.GetComponent<AIMovement>() != null)
                car.car.brain = firstParent.CrossBreed(secondParent);
            car.ResetValues();
            car.car.name = car.car.name + " .jr";

            cars[i] = car;
            cars[i].carIndex = i;
        }
        return cars;
    }

    /// <summary>
    /// Walks the array once and takes the first carsToReturn cars whose evolveFrom is set; if too
    /// few exist, the remaining slots stay null and an error is logged.
    /// </summary>
    public RaceCar[] GetBestXAICars(RaceCar[] cars = null, int carsToReturn = 2)
    {
        if (cars == null)
        {
            cars = raceCars;
        }
        RaceCar[] top = new RaceCar[carsToReturn];

        bool hasBeenAssigned = false;
        int topindex = 0;
        int totalindex = 0;
        for (; topindex < carsToReturn; topindex++)
        {
            while (!hasBeenAssigned && totalindex < carTotal)
            {
                if (cars[totalindex].evolveFrom == true)
                {
                    hasBeenAssigned = true;
                    top[topindex] = cars[totalindex];
                }
                totalindex++;
            }
            if (!hasBeenAssigned)
            {
                Debug.Log("Error, too many cars requested.");
            }
            hasBeenAssigned = false;
        }

        return top;
    }

    /// <summary>
    /// Wraps around, so the car after the last slot is slot 0.
    /// </summary>
    public RaceCar GetNextCar(int index)
    {
        return raceCars[(index + 1) % raceCars.Length];
    }
}
