/*
 * Copies the inspector's star time limits and bonuses into GameConfig's shared arrays in Start
 * while holding a named mutex, which OnDestroy releases.
 */
using System.Threading;
using UnityEngine;

public class SetRatingTimes : MonoBehaviour
{
    public double RatingStars3, RatingStars2;
    public int Rating1Bonus = 10, Rating2Bonus = 30, Rating3Bonus = 60;

    private static Mutex setTimesMutex = new Mutex(true, "SetTimeMutex");

    void Start()
    {
        setTimesMutex.WaitOne();
        GameConfig.ratingTimes[0] = RatingStars2;
        // The second slot takes the smaller of the two limits: 40 and 55 give 40.
        GameConfig.ratingTimes[1] = RatingStars3 < RatingStars2 ? RatingStars3 : RatingStars2;
        GameConfig.ratingBonus[0] = Rating1Bonus;
        GameConfig.ratingBonus[1] = Rating2Bonus;
        GameConfig.ratingBonus[2] = Rating3Bonus;
    }

    void Update()
    {

    }

    void OnDestroy()
    {
        setTimesMutex.ReleaseMutex();
    }
}
