/*
 * Unit tests for the level-dependent values and the batch pool, whose private fields are set by
 * reflection instead of through a scene.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class RulesTests
{
    /// <summary>
    /// Sets the fields declared on T's base type; min and max must be boxed as that field's type or
    /// SetValue throws, and random is zeroed so results are fixed.
    /// </summary>
    private static T Value<T>(object min, object max, int maxLevel, bool inveresed) where T : new()
    {
        var value = new T();
        foreach (var (field, v) in new (string, object)[] { ("min", min), ("max", max), ("maxLevel", maxLevel), ("inveresed", inveresed), ("random", 0f) })
        {
            typeof(T).BaseType.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(value, v);
        }
        return value;
    }

    [Fact]
    public void LevelDependentValuesFollowTheLevelsShareOfMaxLevel()
    {
        var count = Value<LevelDependentInt>(2, 6, 4, false);
        // With min 2, max 6 and maxLevel 4, level 1 gives 2 + 4 × 1/4 = 3, levels past 4 stay at
        // 6, and GetPercent maps 3 back to (3 - 2) / 4 = 0.5; inversed, level 1 gives 6 - 1 = 5.
        Assert.Equal(3, count.GetValue(1));
        Assert.Equal(6, count.GetValue(4));
        Assert.Equal(6, count.GetValue(9));
        Assert.Equal(0.5f, count.GetPercent(3));
        Assert.Equal(1f, count.GetPercent(12));
        Assert.Equal(5, Value<LevelDependentInt>(2, 6, 4, true).GetValue(1));

        var share = Value<LevelDependentFloat>(0f, 0.5f, 10, false);
        Assert.Equal(0.25f, share.GetValue(5), 4);
        Assert.Equal(0.5f, share.GetValue(20), 4);
        Assert.Equal(0.5f, share.GetPercent(0.25f), 4);
        Assert.Equal(0f, Value<LevelDependentFloat>(0f, 0.5f, 10, true).GetValue(10), 4);
    }

    [Fact]
    public void BatchPooReusesHiddenInstancesBeforeMakingNewOnes()
    {
        Engine.Reset(1080, 1920);
        var pool = new BatchPoo<Transform>();
        typeof(BatchPoo<Transform>).GetField("prefab", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(pool, Engine.Prefab(new GameObject("Item")).transform);

        // An item not taken again in a batch is hidden by EndBatch, and later Gets reuse hidden
        // items in order before making a fourth.
        pool.StartBatch();
        Transform first = pool.Get(), second = pool.Get(), third = pool.Get();
        pool.EndBatch();
        pool.StartBatch();
        Assert.Same(first, pool.Get());
        pool.EndBatch();
        Assert.Equal(1, pool.ActiveCount);
        Assert.True(first.gameObject.activeSelf);
        Assert.False(second.gameObject.activeSelf || third.gameObject.activeSelf);

        pool.StartBatch();
        pool.Get();
        Assert.Same(second, pool.Get());
        Assert.True(second.gameObject.activeSelf);
        Assert.Same(third, pool.Get());
        Transform fourth = pool.Get();
        Assert.False(fourth == first || fourth == second || fourth == third);
        Assert.Equal(4, pool.ActiveCount);
    }
}
