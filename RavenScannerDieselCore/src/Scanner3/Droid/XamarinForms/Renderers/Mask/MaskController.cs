using System.Linq;
using System.Text;
using Android.Text;
using Android.Widget;
using Java.Lang;

namespace Scanner3.Droid.XamarinForms.Renderers.Mask
{
    /// <summary>
    /// Applies a mask to an EditText: each 'A' of the mask takes one typed character, every other
    /// mask character is written by the mask itself. The typed characters are kept in a RawText.
    /// </summary>
    public class MaskController : Object, ITextWatcher
    {
        private EditText editText;
        private string mask;
        private readonly RawText rawText = new RawText();
        private bool editando;

        public string Mask
        {
            get { return mask; }
            set
            {
                mask = value;
                if (editText != null)
                    Aplicar();
            }
        }

        private int MaxRawLength => string.IsNullOrEmpty(mask) ? int.MaxValue : mask.Count(c => c == 'A');

        public void Initialize(EditText EditText)
        {
            editText = EditText;
            rawText.Text = Desmascarar(editText.Text ?? "");
            editText.AddTextChangedListener(this);
            Aplicar();
        }

        /// <summary>
        /// Puts the cursor after the last typed character.
        /// </summary>
        public void SetSelectionOnFocus()
        {
            editText?.SetSelection(PosicaoTexto(rawText.Length));
        }

        /// <summary>
        /// Raw index of a text position: the number of mask slots before it.
        /// </summary>
        private int PosicaoRaw(int posicao) => string.IsNullOrEmpty(mask) ? posicao : mask.Take(posicao).Count(c => c == 'A');

        private int PosicaoTexto(int posicaoRaw)
        {
            if (string.IsNullOrEmpty(mask)) return posicaoRaw;
            int slots = 0;
            for (int i = 0; i < mask.Length; i++)
            {
                if (mask[i] == 'A' && slots++ == posicaoRaw) return i;
            }
            return Formatar(rawText.Text).Length;
        }

        private string Desmascarar(string texto)
        {
            if (string.IsNullOrEmpty(mask)) return texto;
            return new string(texto.Where((c, i) => i >= mask.Length || mask[i] == 'A').ToArray());
        }

        private string Formatar(string raw)
        {
            if (string.IsNullOrEmpty(mask)) return raw;
            var sb = new StringBuilder();
            int r = 0;
            for (int i = 0; i < mask.Length && r < raw.Length; i++)
                sb.Append(mask[i] == 'A' ? raw[r++] : mask[i]);
            return sb.ToString();
        }

        private void Aplicar()
        {
            editando = true;
            rawText.Text = rawText.Text.TrimEnd();
            var texto = Formatar(rawText.Text);
            if (editText.Text != texto)
                editText.Text = texto;
            editText.SetSelection(texto.Length);
            editando = false;
        }

        public void BeforeTextChanged(ICharSequence s, int start, int count, int after)
        {
            if (editando || count == 0) return;
            rawText.subtractFromString(new Range { Start = PosicaoRaw(start), End = PosicaoRaw(start + count) });
            rawText.Text = rawText.Text.Replace(" ", "");
        }

        public void OnTextChanged(ICharSequence s, int start, int before, int count)
        {
            if (editando || count == 0) return;
            // Typed characters that repeat the mask's own character at their place are dropped.
            var texto = s.ToString();
            var novos = new string(Enumerable.Range(start, count)
                .Where(i => string.IsNullOrEmpty(mask) || i >= mask.Length || mask[i] == 'A' || texto[i] != mask[i])
                .Select(i => texto[i]).ToArray());
            rawText.addToString(novos, PosicaoRaw(start), MaxRawLength);
        }

        public void AfterTextChanged(IEditable s)
        {
            if (!editando) Aplicar();
        }
    }
}
