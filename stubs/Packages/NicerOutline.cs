// Stand-in for Unity UI Extensions' NicerOutline mesh effect: holds its colour and distance, draws nothing.
namespace UnityEngine.UI.Extensions
{
    public class NicerOutline : MonoBehaviour
    {
        [SerializeField] Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        [SerializeField] Vector2 m_EffectDistance = new Vector2(1f, -1f);

        public Color effectColor { get { return m_EffectColor; } set { m_EffectColor = value; } }
        public Vector2 effectDistance { get { return m_EffectDistance; } set { m_EffectDistance = value; } }
    }
}
