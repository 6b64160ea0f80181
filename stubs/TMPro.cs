// Stand-in for TextMeshPro (TMPro): a text and an input field that only hold their text.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";
        public void SetText(string value) => text = value;
    }

    public class TMP_InputField : UnityEngine.Behaviour
    {
        public string text = "";
    }
}
