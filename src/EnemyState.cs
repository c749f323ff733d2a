public enum EnemyState
{
    InPool
}

public enum BlockState
{
    onSceen
}
