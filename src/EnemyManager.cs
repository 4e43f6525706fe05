/*
 * Holds shared enemy references and a list of lit candles. RestartCandle runs on restart; it shows
 * kuntiNangis again and resets the list so that it holds only the player.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class EnemyManager : MonoBehaviour
{

    private static EnemyManager _instance;
    public static EnemyManager Instance { get { return _instance; } }

    public GameObject[] enemies;
    public List<GameObject> candles;
    public GameObject bossPocong, bossKunti, kuntiNangis, obstacleKursi;
    public static bool pocongDead;

    void Awake ()
    {
        _instance = this;
    }
    void Start()
    {
        EventManager.onRestart += RestartCandle;
    }

    public void MoveEnemy(NavMeshAgent navEnemy, Vector3 target)
    {
        navEnemy.destination = target;
    }

    public void AddCandleOn(GameObject adder)
    {
        candles.Add(adder);
    }

    public void RemoveCandleOn(GameObject remover)
    {
        candles.Remove(remover);
    }

    void RestartCandle()
    {
        kuntiNangis.SetActive(true);
        candles.Clear();
        // Right after a restart the list has exactly one entry, the player object.
        AddCandleOn(PlayerScript.playerTransform.gameObject);
    }
}
