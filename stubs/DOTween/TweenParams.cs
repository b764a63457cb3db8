// Stands in for DOTween's TweenParams: settings kept once and given to tweens with SetAs.
namespace DG.Tweening
{
    public class TweenParams
    {
        private Ease? _ease;
        private bool? _isIndependentUpdate;
        private TweenCallback _onComplete;
        private TweenCallback _onUpdate;

        public TweenParams SetEase(Ease ease)
        {
            _ease = ease;
            return this;
        }

        public TweenParams SetUpdate(bool isIndependentUpdate)
        {
            _isIndependentUpdate = isIndependentUpdate;
            return this;
        }

        public TweenParams OnComplete(TweenCallback action)
        {
            _onComplete = action;
            return this;
        }

        public TweenParams OnUpdate(TweenCallback action)
        {
            _onUpdate = action;
            return this;
        }

        /// <summary>Gives the tween every setting made on these parameters.</summary>
        internal void ApplyTo(Tween t)
        {
            if (_ease.HasValue)
            {
                t.SetEase(_ease.Value);
            }
            if (_isIndependentUpdate.HasValue)
            {
                t.SetUpdate(_isIndependentUpdate.Value);
            }
            if (_onComplete != null)
            {
                t.onComplete = _onComplete;
            }
            if (_onUpdate != null)
            {
                t._onUpdate = _onUpdate;
            }
        }
    }
}
