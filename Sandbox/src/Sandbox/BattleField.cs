/*
 * Gives the battle field setup, update and clear hooks; Initialize and Update have empty bodies,
 * and Clear only writes a log line.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Sandbox
{
    /*
     * 用于管理所有小游戏对象的类。
     */
    public class BattleField
    {
        public void Initialize()
        {
        }

        public void Clear()
        {
            Logger.Log("clear battle field");
        }
        
        public void Update()
        { 
        }
    }
}
