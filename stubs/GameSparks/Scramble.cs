// Stand-in for the scrambling of the gift-code reply that the game's server script sends (that server is not
// rebuilt). The GameSparks stand-in has no gift codes: a redeem request is answered with an error, so no scrambled
// reply ever reaches the game and there is nothing to unscramble.
using System;

public static class Scramble
{
    public static string UnscrambleString(string aScrambled)
    {
        throw new NotSupportedException("The gift-code service is not rebuilt; it sends no scrambled reply.");
    }
}
