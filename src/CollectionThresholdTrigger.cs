/*
 * Fires actionTrigger when a burst of pickups, each arriving before the timer runs out, reaches
 * the threshold. Collect starts or extends the window, and Tick must be called every frame to
 * count it down. The callback runs only when the window expires, not at the moment the threshold
 * is hit.
 */
using UnityEngine;
using System;

public class CollectionThresholdTrigger
{
    private float maxTime;
    private float currentTime;
    private int collectionThreshold;
    private int currentlyCollected;
    private bool isActive;
    private bool hasThresholdReached;

    public Action actionTrigger;

    public CollectionThresholdTrigger(float maxTime, int collectionThreshold)
    {
        this.maxTime = maxTime;
        this.collectionThreshold = collectionThreshold;

        isActive = false;
    }

    private void Reset()
    {
        currentTime = maxTime;
        currentlyCollected = 0;
    }

    public void Tick()
    {
        if (isActive)
        {
            currentTime -= Time.deltaTime;

            if (currentTime <= 0.0f)
            {
                isActive = false;

                if (hasThresholdReached)
                {
                    hasThresholdReached = false;

                    if (actionTrigger != null)
                    {
                        actionTrigger();
                    }
                }
            }
        }
    }

    public void Collect()
    {
        if (!isActive)
        {
            isActive = true;

            Reset();
        }

        currentlyCollected++;

        currentTime = maxTime;

        // With a threshold of 3 and a time of 0.35, three pickups each within 0.35 s of the last
        // set the flag. The action then fires 0.35 s after the final pickup, once per burst.
        if (currentlyCollected == collectionThreshold)
        {
            hasThresholdReached = true;
        }
    }
}
