// Stand-in for DOTween: the project starts no tween through it, so KillAll has nothing to kill.
namespace DG.Tweening
{
    public static class DOTween
    {
        public static int KillAll(bool complete = false) => 0;
    }
}
