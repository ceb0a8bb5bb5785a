/*
 * Identifies which module a bundle check belongs to, numbered from zero.
 */
namespace TelveZa.Foundation.AssetManagement
{
    public enum BundleCheckModule
    {
        eBasic,                 // 基本模块，用于Bundle的检测
        eBuilding,              // 建造模块
        eBattle,                // 战斗模块
    }
}
