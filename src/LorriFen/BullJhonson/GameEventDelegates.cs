/*
 * Delegate signatures for game events: an enemy-data change, player death, player hurt with a
 * damage amount, and enemy death or kill, which both pass the enemy's EnemySensor.
 */
namespace LorriFen.BullJhonson
{
    public delegate void changeEnemyDataHandler();

    public delegate void playerDeathHandler();

    public delegate void playerHurtHandler(int damage);

    public delegate void enemyDeathHandler(EnemySensor enemySensor);

    public delegate void enemyWasKilledHandler(EnemySensor enemySensor);
}
