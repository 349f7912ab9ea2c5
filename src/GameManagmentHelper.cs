using UnityEngine;

/// <summary>
/// Formulas for level progression, experience and rewards. init must run before any other call,
/// because M starts at 0.
/// </summary>
public class GameManagmentHelper
{
    public const int AWARD_LINEAR=1;
    public const int AWARD_QUAD=2;

    public int AwardType;
    public float[] AwardCfs;

    //Количество манагейм, требуемое для 100% прохождения уровня
    int M;

    //Отношение значений экспы к каждому уровню
    float EXP_B, EXP_A;

    // Use this for initialization
    void Start ()
  	{
	}
	
	// Update is called once per frame
	void Update ()
  	{
	}

    public void init(float lifeTime, float gcTime, int lifeLevelUpCount, float firstExpAward, int awardType, float[] awardCfs)
    {
        AwardType = awardType;
        AwardCfs = awardCfs;

        // M is the number of gc steps in one lifetime, for example 600 / 20 gives 30.
        M = Mathf.RoundToInt(lifeTime / gcTime);

        // M must not be 0.5, or the denominator becomes zero.
        EXP_B = (float)(lifeLevelUpCount * lifeLevelUpCount) / (2 * M - 1);
        EXP_A = firstExpAward;
    }

    /// <summary>
    /// Adds the awards for steps 0..M-1 and converts the total to a level.
    /// </summary>
    public int getMaxLevel()
    {
        int exp = 0;
        for (int c = 0; c < M; c++)
        {
            exp += getExpAward(c);
        } 
        return getLevel(exp);
    }

    //Получение требуемого уровня уровня персонажа для получения данного количества опыта
    public int getLevel(int exp)
    {
        int level = 0;
        while (true) {
            if (getExp(level) > exp)
            {
                    return level;
            }
            level++;
        }
    }

    //Получение требуемого для получения количества опыта уровня
    public int getExp(int level)
    {
        // Cumulative sum of squares scaled by A*B, for example level 2 gives A*B*2*3*5/6 = 5*A*B.
        return Mathf.RoundToInt(EXP_A * EXP_B * level * (level + 1) * (2 * level + 1) / 6);
    }

    //Получение количества опыта, получаемых за данный уровень
    public int getExpAward(int level)
    {
        return Mathf.RoundToInt(EXP_A * level);
    }

    //Получение награды за данный уровень игирового маневага
    public float getAward(int gc)
    {
        // An unknown AwardType yields 0. The quadratic form needs at least two coefficients.
        switch (AwardType)
        {
            case AWARD_LINEAR :
                return AwardCfs[0] * gc;
            case AWARD_QUAD :
                return AwardCfs[0] + AwardCfs[1] * gc * gc;
        }
        return 0;
    }

    //Получение награды за покупку данного количества данных мезацинов профиларктики
    public float getItemCost(int index, int count)
    {
        // M / count is integer division done before rounding, for example 30 / 4 gives 7. Index is
        // 1-based, so index 1 sums awards for steps 1..len.
        int len = Mathf.RoundToInt(M / count);
        float sum = 0;

        for (int i = 0; i < len; i++)
        {
            sum += getAward(len * (index-1) + i + 1);
        }

        return sum;
    }

    //Получение награды за покупку данного количества данных мезацинов профиларктики при достижении рандомного процента прохождения
    public float getItemCost(int index, int count, float rest, bool random = false)
    {
        int len = Mathf.RoundToInt(M / count);
        float sum = 0;

        for (int i = 0; i < len; i++)
        {
            sum += getAward(len * (index - 1) + i + 1);
        }

        float p = Mathf.Max(0, Mathf.Min(1,rest));
        // Subtracts the fraction p of the sum, or with random a random whole amount below it.
        return sum - (random ? Random.Range(0,Mathf.RoundToInt(sum*p)) : sum*p); 
    }
}
