/*
 * Switches on five randomly chosen children of this object at start and again on every restart.
 * Children are gathered into matches, and each pick is removed from the list so no child is chosen
 * twice; afterwards the list holds only the children left off.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpawnerMatches : MonoBehaviour
{
    public List<GameObject> matches;
    void Start()
    {
        EventManager.onRestart += RestartMatches;
        for (int i = 0; i < gameObject.transform.childCount; i++)
        {
            matches.Add(gameObject.transform.GetChild(i).gameObject);
        }

        // This needs at least five children: with eight, five are lit and three stay in the list.
        // With fewer, the list runs empty and indexing it throws.
        for (int j = 0; j < 5; j++)
        {
            GameObject match = matches[Random.Range(0, matches.Count)];
            match.SetActive(true);
            matches.Remove(match);
        }
    }

    /// <summary>
    /// Matches switched on in an earlier round are switched off first, so each round has five.
    /// </summary>
    void RestartMatches()
    {
        // The list still holds the unpicked children from the previous round, so it is rebuilt
        // from scratch.
        matches.Clear();
        for (int i = 0; i < gameObject.transform.childCount; i++)
        {
            gameObject.transform.GetChild(i).gameObject.SetActive(false);
            matches.Add(gameObject.transform.GetChild(i).gameObject);
        }

        for (int j = 0; j < 5; j++)
        {
            GameObject match = matches[Random.Range(0, matches.Count)];
            match.SetActive(true);
            matches.Remove(match);
        }
    }
}
