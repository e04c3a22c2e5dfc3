using System;
using Xunit;

/// <summary>
/// The crowd (CrowdComponent) of the running convention, on the shipped convention configuration: the
/// attendees flow tier follows the hype.
/// </summary>
public class CrowdTests : IDisposable
{
    public void Dispose() { GameRun.Stop(); }

    [Fact]
    public void FlowTierIsTheFirstWhoseHypeLimitTheHypeIsUnderAndTheLastPastThemAll()
    {
        GameRun.StartConvention();
        ConventionModule convention = ConventionModule.Instance;
        CrowdComponent crowd = CrowdComponent.Instance;

        // Shipped tiers: hype limits 50, 150 and 200 (the maximum hype).
        convention.Hype = 49;
        Assert.Equal(50, crowd.CurrentAttendeesFlow.hypeLimit);
        convention.Hype = 50;
        Assert.Equal(150, crowd.CurrentAttendeesFlow.hypeLimit);
        convention.Hype = convention.MaximumHype;
        Assert.Equal(200, crowd.CurrentAttendeesFlow.hypeLimit);
    }
}
