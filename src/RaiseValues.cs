/*
 * Builds a table of raise amounts between a start and end value and maps slider positions from 0
 * to 1 onto it. CreateSteps must run first: it scales a 1-2-5 series by the big blind, picks a
 * largest increment from the bankroll size, and fills the slider list with many small increments
 * followed by fewer large ones. The other public methods only read that list.
 */
using System.Collections.Generic;
using UnityEngine;


public class RaiseValues
{
    private static List<long> stepMultipliers = new List<long> { 1, 2, 5, 
                                                                10, 20, 50, 
                                                                100, 200, 500, 
                                                                1000, 2000, 5000, 
                                                                10000, 20000, 50000,
                                                                100000, 200000, 500000,
                                                                1000000, 2000000, 5000000,
                                                                10000000, 20000000, 50000000,
                                                                100000000, 200000000, 500000000,
                                                                1000000000, 2000000000, 5000000000 };

    /// <summary>
    /// Both lists are static, so every RaiseValues instance shares them and a CreateSteps call on
    /// one rebuilds the table for all.
    /// </summary>
    private static List<long> steps = new List<long>();
    private static List<long> sliderValues = new List<long>();
    /// <summary>
    /// Example with BB 10, start 0, end 1000: maxStep is 100 and stepFactor 16, so 17 steps of 10
    /// reach 170, 9 of 20 reach 350, 7 of 50 reach 700 and 3 of 100 end at 1000, giving 37 values.
    /// </summary>
    public void CreateSteps(long BB, long startValue, long endValue)
    {      
        long bankRoll = endValue - startValue;

        steps.Clear();
        for (int i = 0; i < stepMultipliers.Count; i++)
        {
            steps.Add(stepMultipliers[i] * BB);
        }

        long maxStep = GetMaxStep(bankRoll, BB);
        int stepFactor = (int)GetStepFactor(bankRoll, maxStep);

        int stepSum = 0;
        long currentStep = startValue;

        sliderValues.Clear();
        sliderValues.Add(currentStep);

        int multiplierForStepCount = 0;

        for (int i = 0; i < steps.Count; i++)
        {
            if (steps[i] <= maxStep)
            {
                // Smaller increments get more repeats, ceil(stepFactor/(i+1))+1. A value that
                // meets or passes endValue is clamped to endValue, which stops only the current
                // inner loop.
                multiplierForStepCount = (int)Mathf.Ceil((float)stepFactor / (i + 1)) + 1;
                stepSum += multiplierForStepCount;

                for (int j = 1; j <= multiplierForStepCount; j++)
                {
                    currentStep = sliderValues[sliderValues.Count - 1] + steps[i];
                    if (currentStep >= endValue)
                    {
                        sliderValues.Add(endValue);
                        break;
                    }
                    else
                    {
                        sliderValues.Add(currentStep);
                    }
                }
            }
            else
            {
                break;
            }
        }
    }


    //Returns a raise value based on the percentage of the slider
    public long GetRaiseValue(float sliderPerc)
    {
        // sliderPerc is expected in 0 to 1; in the 37-value example, 0.5 gives index 18, the value
        // 190. Values outside that range give an index outside the list.
        int index = Mathf.FloorToInt(sliderPerc * (sliderValues.Count - 1));
        return sliderValues[index];
    }

    public float GetPerc(long chipsAmount)
    {
        for (int i = 0; i < sliderValues.Count; i++)
        {
            if (chipsAmount == sliderValues[i])
            {
                return GetPercByIndex(i);
            }
            else if (chipsAmount < sliderValues[i])
            {
                // An amount between two values maps halfway between their indices: 180 in the
                // example gives 17.5/36, about 0.49. Below the first value this is negative, and
                // above the last value the method returns 0.
                return GetPercByIndex(i - 0.5f);
            }
        }

        return 0;
    }

    //returns the percentage at index
    private float GetPercByIndex(float index)
    {
        return index / (sliderValues.Count - 1);
    }

    /// <summary>
    /// Returns the first slider value at or above raiseAmount, so 175 becomes 190, or raiseAmount
    /// itself when it exceeds every value.
    /// </summary>
    public long GetRoundedRaiseValue(long raiseAmount)
    {
        //get closest rounded raise value
        for(int i = 0; i < sliderValues.Count; i++)
        {
            if(raiseAmount <= sliderValues[i])
            {
                return sliderValues[i];
            }
        }

        return raiseAmount;
    }

    private long GetMaxStep(float bankroll, float BB)
    {
        float bankRollPerc = ((100f / BB) * bankroll);

        float xValue = 30.0f / Mathf.Pow(bankRollPerc, 0.125f);

        // This reduces to bankroll times (bankroll/BB*100)^0.125 over 30, then snaps to the nearer
        // step. For bankroll 1000 and BB 10 the target is about 105, which snaps to 100 rather
        // than 200. A target above every step leaves retVal at steps[0].
        float percStepSize = (bankRollPerc / xValue) / (100.0f / BB);

        long retVal = steps[0];
        for(int i = 0; i < steps.Count; i++)
        {
            if(percStepSize < steps[i] && i > 0)
            {
                if((steps[i] - percStepSize) < (percStepSize - steps[i - 1]))
                {
                    retVal = steps[i];
                }
                else
                {
                    retVal = steps[i - 1];
                }

                break;
            }          
        }

        return retVal;
    }

    /// <summary>
    /// Divides the bankroll by the sum of step/(index+1) over steps up to maxStep; in the example
    /// 1000/61.67 is about 16.2, which the caller truncates to 16.
    /// </summary>
    private float GetStepFactor(long BR, long maxStep)
    {
        float stepSum = 0;
        for (int i = 0; i < steps.Count; i++)
        {
            if (steps[i] <= maxStep)
            {
                stepSum += (steps[i] / (float)(i + 1));
            }
            else
            {
                break;
            }
        }
        return BR / stepSum;
    }

    private long SetRaiseBarStep(float _multiplier)
    {
        // Rounds to the nearest index, where GetRaiseValue floors.
        int closestStepIndex = Mathf.RoundToInt(_multiplier * (sliderValues.Count - 1));
        return sliderValues[closestStepIndex];
    }

}
