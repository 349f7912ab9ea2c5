/*
 * Checks the experience, level, award and item-cost formulas of GameManagmentHelper with fixed
 * init values and chosen award types and coefficients.
 */
using Xunit;

public class GameManagmentHelperTests
{
    static GameManagmentHelper Helper(int awardType, params float[] cfs)
    {
        var h = new GameManagmentHelper();
        h.init(600f, 20f, 10, 5f, awardType, cfs);
        return h;
    }

    [Fact]
    public void ExperienceCurveAndLevels()
    {
        var h = Helper(GameManagmentHelper.AWARD_LINEAR, 2f);
        // M = 30, B = 100 / 59, A = 5: exp(level) = A*B*n(n+1)(2n+1)/6
        Assert.Equal(42, h.getExp(2));
        Assert.Equal(2, h.getLevel(41));
        Assert.Equal(3, h.getLevel(42));
        Assert.Equal(15, h.getExpAward(3));
        Assert.Equal(h.getLevel(5 * 29 * 30 / 2), h.getMaxLevel());
    }

    [Fact]
    public void AwardsAndItemCosts()
    {
        var quad = Helper(GameManagmentHelper.AWARD_QUAD, 1f, 2f);
        // 1 + 2 * 3^2 = 19; linear with 2 gives 2 * 3 = 6; unknown type 7 gives 0.
        Assert.Equal(19f, quad.getAward(3));
        // 30 / 4 = 7 steps: sum of 1 + 2*gc^2 for gc = 1..7
        Assert.Equal(287f, quad.getItemCost(1, 4));
        Assert.Equal(143.5f, quad.getItemCost(1, 4, 0.5f));
        Assert.Equal(6f, Helper(GameManagmentHelper.AWARD_LINEAR, 2f).getAward(3));
        Assert.Equal(0f, Helper(7, 2f).getAward(3));
    }
}
