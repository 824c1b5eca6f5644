// Stand-in for DOTween's getter/setter delegates (namespace DG.Tweening.Core).
namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}
