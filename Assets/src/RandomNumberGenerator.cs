/*
 * Scene singleton around one System.Random, offering plain float and integer ranges, a weighted
 * roll that picks one tenth of a range, and a damage roll built on it.
 */
using System;
using UnityEngine;

public class RandomNumberGenerator : MonoBehaviour
{
    #region Variables

    private static RandomNumberGenerator _instance;

    public int[] Chances;

	private System.Random _rng;

	private int _maxChance;
	
	#endregion	
	
	#region Properties
    
    public static RandomNumberGenerator Instance
    {
        get { return _instance; }
    }
	
	#endregion	

    #region Methods

    /// <summary>
    /// Instance points at whichever component ran Awake last; _maxChance sums the Chances weights
    /// and bounds the weighted roll.
    /// </summary>
    public void Awake()
    {
        _instance = this;
        _rng = new System.Random();

        _maxChance = 0;
        foreach (int chance in Chances)
        {
            _maxChance += chance;
        }
    }

    public float Random(float min, float max)
    {
        float value = (float)_rng.NextDouble();

        return (min + (max - min) * value);
    }
    
    public int Random(int min, int max)
    {
        return _rng.Next(min,max);
    }

	/// <summary>
	/// Rolls in [0, _maxChance) and walks the running sum of Chances to pick index j, then draws
	/// from the j-th tenth of the range: weights {50, 30, 20} and roll 60 give j = 1, so min 0, max
	/// 100 calls Next(10, 20).
	/// </summary>
	public int ArrangedRandom(int min, int max)
	{
		int randomForRarityGrade = _rng.Next(0, _maxChance);


		int decider = 0;
		int j;
		for (j = 0; j < Chances.Length; j++)
		{
			decider += Chances[j];
			if (decider > randomForRarityGrade)
			{
				break;
			}
		}

		return _rng.Next(Convert.ToInt32(min + (max - min) * (j / 10d)), Convert.ToInt32(min + (max - min) * ((j + 1) / 10d)));
	}

    public int ArrangedRandom(float min, float max)
    {
        int randomForRarityGrade = _rng.Next(0, _maxChance);

        int decider = 0;
        int j;
        for (j = 0; j < Chances.Length; j++)
        {
            decider += Chances[j];
            if (decider > randomForRarityGrade)
            {
                break;
            }
        }

        return _rng.Next(Convert.ToInt32(min + (max - min) * (j / 10d)), Convert.ToInt32(min + (max - min) * ((j + 1) / 10d)));
    }

    /// <summary>
    /// Armor reduction is targetArmor / 10, capped at 70% of the pre-critical roll and subtracted
    /// after the multiplier: roll 40 and armor 500 give reduction 28, so 12 normally or 72 on a
    /// critical; criticalChance is a percent.
    /// </summary>
    public int CalculateDamage(int min,int max,int targetArmor,out bool isCritical,int criticalChance = 0,float criticalMultipler = 2.5f)
    {
        int damageValue = ArrangedRandom(min, max);
        float resenceValue = (targetArmor/10.0f);
        if ((resenceValue) > (damageValue*0.7f))
        {
            resenceValue = damageValue*0.7f;
        }
        int chanceToCriticalResult = _rng.Next(0, 100);
        if (chanceToCriticalResult < criticalChance)
        {
            isCritical = true;
            damageValue = Convert.ToInt32(damageValue*criticalMultipler);
        }
        else
        {
            isCritical = false;
        }

        return Convert.ToInt32((damageValue - resenceValue));
    }
    
	#endregion
}
