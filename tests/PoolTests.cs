using KeyboardSports;
using Xunit;

public class PoolTests
{
    [Fact]
    public void RecycledItemIsHandedOutAgainAndAnEmptyPoolMakesANewOne()
    {
        int made = 0;
        var pool = new Pool<object>(() => { made++; return new object(); });
        pool.WarmUp(1);
        var first = pool.New();
        var second = pool.New();
        pool.Recycle(first);

        Assert.Equal(2, made);
        Assert.NotSame(first, second);
        Assert.Same(first, pool.New());
    }
}
