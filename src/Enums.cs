/// <summary>
/// Enum keys for power-up kinds, projectile classes and hit effects, which also key
/// PoolingController's pools, and for enemy death effects.
/// </summary>
public enum PowerUps { Ammo, Shield, Health }

/// <summary>
/// One per projectile class.
/// </summary>
public enum ProjectileType { PlayerBullet, BugBullet, CockRoachBullet, FlyingEnemy1Bullet, FlyingEnemy2Bullet, SpiderBullet, SwordBullet }

public enum ProjectileEffectsOnHit { PlayerBulletHit, EnemyBulletHit }

public enum DeathEffectsEnemy { Bug, CockRoach, FlyingEnemy1, FlyingEnemy2, Spider, Sword }
