/*
 * Edits a profile's name, company, site and photo in a dialog. onFoto lets the user pick an image,
 * scales it to fit within 300 by 240 pixels and writes it as a JPEG under a -tmp file name,
 * pointing Foto and CaminhoFoto at it. onSalvar reads the scanner serial from SettingsService,
 * promotes any such temporary photo to its final name and closes with Resultado true. onCancelar
 * just closes.
 */
using System;
using System.Threading.Tasks;
using NLog;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.ViewsXF;
using Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio;

using Raven.ScannerDiesel.Core.Model.Osciloscopio;
using System.IO;
using SkiaSharp;


namespace Raven.ScannerDiesel.Core.Presenter.Osciloscopio
{
    public class OscDialogoPerfilOnlinePresenter : BaseXFDialogPresenter<IOscDialogoPerfilOnlineView, bool>
    {
        private static readonly Logger logger = LogManager.GetLogger(typeof(OscDialogoMedidasPresenter).FullName); 
        
        private AsyncDelegateCommand _SalvarCommand;
        public AsyncDelegateCommand SalvarCommand
        {
            get { return _SalvarCommand; }
            set { this.ChangeProperty(ref this._SalvarCommand, value); }
        }
        private AsyncDelegateCommand _FotoCommand;
        public AsyncDelegateCommand FotoCommand
        {
            get { return _FotoCommand; }
            set { this.ChangeProperty(ref this._FotoCommand, value); }
        }
        private AsyncDelegateCommand _CancelarCommand;
        public AsyncDelegateCommand CancelarCommand
        {
            get { return _CancelarCommand; }
            set { this.ChangeProperty(ref this._CancelarCommand, value); }
        }
        /// <summary>
        /// Filled from SettingsService only when saving; ShowAsync does not set it.
        /// </summary>
        public int Serial { get; set; }
        
        private string _Nome;
        public string Nome
        {
            get { return _Nome; }
            set { this.ChangeProperty(ref this._Nome, value); }
        }
        private string _Empresa;
        public string Empresa
        {
            get { return _Empresa; }
            set { this.ChangeProperty(ref this._Empresa, value); }
        }
        private string _Site;
        public string Site
        {
            get { return _Site; }
            set { this.ChangeProperty(ref this._Site, value); }
        }
        /// <summary>
        /// Path the view displays. ShowAsync copies the profile's photo path here but not into
        /// CaminhoFoto.
        /// </summary>
        private string _Foto;
        public string Foto
        {
            get { return _Foto; }
            set { this.ChangeProperty(ref this._Foto, value); }
        }
        /// <summary>
        /// Set only when a new image is picked in onFoto; onSalvar acts on this path alone.
        /// </summary>
        private string _CaminhoFoto;
        public string CaminhoFoto
        {
            get { return _CaminhoFoto; }
            set { this.ChangeProperty(ref this._CaminhoFoto, value); }
        }


        public OscDialogoPerfilOnlinePresenter(Aplicativo Aplicativo)
            : base(Aplicativo)
        {
            CancelarCommand = new AsyncDelegateCommand(onCancelar);
            SalvarCommand = new AsyncDelegateCommand(onSalvar);
            FotoCommand = new AsyncDelegateCommand(onFoto);
        }

        public Task<bool> ShowAsync(PerfilOnline perfil)
        {
            this.Nome = perfil.Nome;
            this.Empresa = perfil.Empresa;
            this.Site = perfil.Site;
            this.Foto = perfil.CaminhoFoto;  

            return base.ShowViewForResult();
        }

        /// <summary>
        /// With a path like .../foto_perfil-tmp.jpg, it deletes any existing .../foto_perfil.jpg
        /// and renames the temporary file onto it, because File.Move fails when the destination
        /// already exists. CaminhoFoto then holds the final path. If no photo was picked, or the
        /// temporary file is gone, nothing on disk changes.
        /// </summary>
        private Task onSalvar()
        {
            Resultado = true;
            this.Serial = Aplicativo.GetService<SettingsService>().SerialScanner;

            if (CaminhoFoto != null && CaminhoFoto.Contains("-tmp"))
            {
                if (File.Exists(CaminhoFoto))
                {
                    if (File.Exists(CaminhoFoto.Replace("-tmp", "")))
                    {
                        File.Delete(CaminhoFoto.Replace("-tmp", ""));
                    }
                    File.Move(CaminhoFoto, CaminhoFoto.Replace("-tmp", ""));
                    CaminhoFoto = CaminhoFoto.Replace("-tmp", "");  
                }
            }

            CloseView();
            return Task.CompletedTask;
        }

        private async Task onFoto()
        {
            string[] types;
            types = new[]
            {
                "image/*"
            };
            // Accepts any image MIME type; a cancelled pick yields null and leaves both paths
            // unchanged.
            var file = await CrossFilePicker.Current.PickFile(types);
            if (file != null)
            {
                try
                {
                    using (Stream sourceStream = file.GetStream())
                    using (SKBitmap originalBitmap = SKBitmap.Decode(sourceStream))
                    {
                        // Calcula as dimensões mantendo a proporção
                        double widthRatio = 300 / (double)originalBitmap.Width;
                        double heightRatio = 240 / (double)originalBitmap.Height;
                        // The smaller ratio makes the image fit both limits while keeping its
                        // proportions. A 1200x800 image gives ratios 0.25 and 0.3, so it is scaled
                        // by 0.25 to 300x200; a 150x100 image is enlarged by 2 to the same size.
                        double scaleFactor = Math.Min(widthRatio, heightRatio);

                        int newWidth = (int)(originalBitmap.Width * scaleFactor);
                        int newHeight = (int)(originalBitmap.Height * scaleFactor);

                        // Cria bitmap de destino com as novas dimensões
                        using (SKBitmap resizedBitmap = new SKBitmap(newWidth, newHeight, isOpaque: false))
                        using (SKCanvas canvas = new SKCanvas(resizedBitmap))
                        {
                            canvas.Clear(SKColors.White); // Fundo branco para transparências

                            // Desenha escalado
                            canvas.DrawBitmap(
                                originalBitmap,
                                new SKRect(0, 0, resizedBitmap.Width, resizedBitmap.Height),
                                paint: null
                            );
                            canvas.Flush();

                            // Encoded at JPEG quality 100, the highest setting.
                            using (SKData data = resizedBitmap.Encode(SKEncodedImageFormat.Jpeg, 100))
                            {
                                // Always the same file in the Personal folder, and File.Create
                                // overwrites it, so each new pick replaces the previous unsaved
                                // one. The -tmp marker is what onSalvar looks for.
                                string caminho = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "foto_perfil-tmp.jpg");
                                using (FileStream destino = File.Create(caminho))
                                {
                                    data.SaveTo(destino);
                                }
                                CaminhoFoto = caminho;
                                Foto = caminho;
                            }
                        }
                    }
                }
                catch (Exception erro)
                {
                    // Any failure while reading, decoding, scaling or writing is logged, and the
                    // earlier photo paths are kept because they are only assigned after the write.
                    logger.Error(erro, "Ocorreu um erro ao redimensionar a imagem");
                }
            }
        }

        /// <summary>
        /// Closes without setting Resultado or promoting a picked photo, which stays under its -tmp
        /// name.
        /// </summary>
        private Task onCancelar()
        {
            CloseView();
            return Task.CompletedTask;
        }
    }
}
