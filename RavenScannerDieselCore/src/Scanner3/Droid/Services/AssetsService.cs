/*
 * Android implementation of the app's file service. It copies bundled APK assets into the personal
 * folder, and creates report, temp and oscilloscope reference files under the app cache directory.
 * It also resizes images, lets the user pick a file through a system chooser, and reads firmware
 * and fault files from ResourcesService or from expansion ZIPs opened with the password in
 * SettingsService. Most members reach Android through the AplicativoAndroid instance's
 * MainActivity, so that activity must exist. Streams returned by ExtractAndOpen, CreatePdfFile and
 * CreateTempStream stay open and are closed by the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.Res;
using Android.Database;
using Android.Graphics;
using NLog;
using Raven;
using Raven.ScannerDiesel;
using Raven.ScannerDiesel.Core;
using Raven.ScannerDiesel.Core.Extensions;
using Raven.ScannerDiesel.Core.Model.Osciloscopio;
using Raven.ScannerDiesel.Core.Services;
using Plugin.FilePicker.Abstractions;

namespace Scanner3.Droid.Services
{
	[ServiceMapping(typeof(IAssetsService))]
	public class AssetsService : IAssetsService
	{
		private const string BaseExternalPath = "examplevendor/scanner";
		private const string BaseTempDownloadExternalPath = "download";
		private const string BaseRelatoriosExternalPath = "relatorios";
		private const string BaseOsciloscopioExternalPath = "osciloscopio";
		private const string BaseOsciloscopioReferenciasExternalPath = "osciloscopio/referencias";
		private const string BaseOsciloscopioPerfilOnlineExternalPath = "osciloscopio/perfilonline";

		/// <summary>
		/// Per-instance counter for CreateTempStream(): names go 0.tmp, 1.tmp, and so on, and
		/// restart at 0 in a new instance, where FileMode.Create overwrites a file of the same
		/// name.
		/// </summary>
		private int tempFileNum;
		private static readonly Logger logger = LogManager.GetLogger(typeof(AssetsService).FullName);

		private static string StoragePath => System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
		private static string CachePath => (Aplicativo.Instance as AplicativoAndroid).MainActivity.ApplicationContext.CacheDir.Path;
		
		internal Stream GetAsset(string AssetName) => (Aplicativo.Instance as AplicativoAndroid).MainActivity.Assets.Open(AssetName, Access.Random);

		public Stream GetAssetStream(string AssetName) => GetAsset(AssetName);
		public void Extract(string AssetName) => ExtractAndOpen(AssetName).Close();

		public long GetAssetSize(string AssetName)
		{
			using (Stream AssetStream = (Aplicativo.Instance as AplicativoAndroid).MainActivity.Assets.Open(AssetName)) {
				// The size is what the underlying Java input stream reports as available without
				// blocking, read from a freshly opened stream before anything is consumed.
				return ((Android.Runtime.InputStreamInvoker)AssetStream).BaseInputStream.Available();
			}
		}

		/// <summary>
		/// Copies the asset to the same relative path under StoragePath, replacing any earlier copy
		/// and creating missing folders, then returns the new file stream; Extract() only closes
		/// it.
		/// </summary>
		public Stream ExtractAndOpen(string AssetName)
		{
			var Destino = Path.Combine(StoragePath, AssetName);
			// Apaga o arquivo
			if (File.Exists(Destino)) {
				File.Delete(Destino);
			}
			// Garante o caminho
			if (!Directory.Exists(Path.GetDirectoryName(Destino)))
				Directory.CreateDirectory(Path.GetDirectoryName(Destino));

			// Extrai o Asset
			var FonteStream = GetAsset(AssetName);
			// DestinoStream is returned open, and it is rewound after the copy because CopyTo
			// leaves its position at the end, where the caller would read nothing.
			var DestinoStream = File.Create(Destino);
			FonteStream.CopyTo(DestinoStream);
			FonteStream.Close();
			FonteStream.Dispose();

			// Retorna o arquivo extraído
			DestinoStream.Seek(0, SeekOrigin.Begin);
			return DestinoStream;
		}

		public Stream CreatePdfFile(string FileName)
		{
			// Reports go in a folder inside the cache directory, so ClearTempFiles() removes them
			// too; FileMode.Create truncates an existing file of the same name.
			string Destino = RelatoriosPath;
			if(!Directory.Exists(Destino))
				Directory.CreateDirectory(Destino);
			return new FileStream(Path.Combine(Destino, FileName), FileMode.Create, FileAccess.ReadWrite);
		}

		public void CreateOsciloscopioReferenciasFile(string FileName, string modelo, string descricao, LinkedList<Valor> listValores)
		{
			string Destino = OsciloscopioReferenciasPath;
			if (!Directory.Exists(Destino))
				Directory.CreateDirectory(Destino);

			// Layout, little-endian as BinaryWriter writes it: a 4-byte int constant and one byte,
			// then modelo and descricao, each as a 4-byte UTF-8 byte count followed by the bytes,
			// then low and hi of each Valor as 16-bit values in list order. A 3-byte modelo, a
			// 2-byte descricao and 2 values give 5+7+6+8 = 26 bytes.
			using (var fileStream = new FileStream(Path.Combine(Destino, FileName), FileMode.Create, FileAccess.Write))
			using (var bw = new BinaryWriter(fileStream)) {
				bw.Write(258);
				bw.Write((byte)1);
				byte[] temp = System.Text.Encoding.UTF8.GetBytes(modelo);
				bw.Write(temp.Length);
				bw.Write(temp);
				temp = System.Text.Encoding.UTF8.GetBytes(descricao);
				bw.Write(temp.Length);
				bw.Write(temp);
				foreach (Valor v in listValores) {
					// The casts keep only the low 16 bits, so each value must fit in a short to be
					// read back unchanged.
					bw.Write((short)v.low);
					bw.Write((short)v.hi);
				}
				bw.Flush();
				bw.Close();

			}
		}

		public string TempDownloadPath => Path.Combine(StoragePath, BaseTempDownloadExternalPath);

		public string BaseAssetsPath => StoragePath;
		public string RelatoriosPath => System.IO.Path.Combine(CachePath, BaseRelatoriosExternalPath);
		public string OsciloscopioReferenciasPath => System.IO.Path.Combine(CachePath, BaseOsciloscopioReferenciasExternalPath);
		public string OsciloscopioPerfilOnlinePath => System.IO.Path.Combine(CachePath, BaseOsciloscopioPerfilOnlineExternalPath, "\\Perfil.jpg");

		public Stream CreateTempStream() => CreateTempStream($"{tempFileNum++}.tmp");
		public Stream CreateTempStream(string FileName)
		{
			string CacheDir = (Aplicativo.Instance as AplicativoAndroid).MainActivity.CacheDir.AbsolutePath;

			var tempFilename = Path.Combine(CacheDir, FileName);
			// FileShare.Read lets other readers open the file while this stream is still open.
			return new FileStream(tempFilename, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
		}

		public void ClearTempFiles()
		{
			// Empties the app cache directory, which removes the temp streams and the report and
			// oscilloscope subfolders too; a failed delete is skipped so the remaining entries are
			// still tried.
			DirectoryInfo di = new DirectoryInfo((Aplicativo.Instance as AplicativoAndroid)!.MainActivity.CacheDir.AbsolutePath);

			foreach (FileInfo file in di.GetFiles()) {
				try {
					file.Delete();
				} catch (Exception) {
					// ignored
				}
			}

			foreach (DirectoryInfo dir in di.GetDirectories()) {
				try {
					dir.Delete(true);
				} catch {
					// ignored
				}
			}
		}
		public void ClearTempDownloadFiles()
		{
			// Only files directly in the download folder are deleted, and subfolders stay;
			// GetFiles throws if the folder does not exist.
			DirectoryInfo di = new DirectoryInfo(TempDownloadPath);

			foreach (FileInfo file in di.GetFiles()) {
				try {
					file.Delete();
				} catch (Exception) {
					logger.Warn("Não foi possível excluir o arquivo '{0}'", file.FullName);
				}
			}
		}

		public void RedimencionarImagem(string caminhoOrigem, string caminhoDestino, int newWidth, int newHeight)
		{
			using (Bitmap originalImage = BitmapFactory.DecodeFile(caminhoOrigem)) {
				// The aspect ratio is kept only if newWidth and newHeight are given in proportion;
				// true turns on filtering while scaling.
				Bitmap resizedImage = Bitmap.CreateScaledBitmap(originalImage, newWidth, newHeight, true);
				if (!Directory.Exists(Path.GetDirectoryName(caminhoDestino)))
					Directory.CreateDirectory(Path.GetDirectoryName(caminhoDestino));

				FileStream streamW = new FileStream(caminhoDestino, FileMode.Create, FileAccess.ReadWrite);
				// PNG is lossless, so the quality value 100 has no effect.
				resizedImage.Compress(Bitmap.CompressFormat.Png, 100, streamW);
				streamW.Close();
			}
		}

		/// <summary>
		/// Resolves a content Uri to a file path from the _data column of the first row; returns
		/// null when the query gives no cursor.
		/// </summary>
		private string GetPathToImage(Android.Net.Uri uri)
		{
			string doc_id = null;
			string[] proj = { "_data" };
			using (var cursor = (Aplicativo.Instance as AplicativoAndroid)!.MainActivity.ContentResolver.Query(uri, proj, null, null, null))
			{
				if (cursor != null)
				{
					int column_index = cursor.GetColumnIndexOrThrow("_data");
					cursor.MoveToFirst();
					doc_id = cursor.GetString(column_index);
				}
			}

			return doc_id;
		}

		/// <summary>
		/// Opens a system chooser for content of the MIME type in Filtro and waits for the choice;
		/// returns the file's path, or an empty string when nothing usable comes back.
		/// </summary>
		public async Task<string> SelecionarArquivo(string Titulo, string Filtro)
		{
			TaskCompletionSource<global::Android.Net.Uri> selecionaFotoResult = new TaskCompletionSource<global::Android.Net.Uri>();

			// Attached before the activity starts, so the result cannot arrive unseen. Any result
			// that is not an OK with data for request code 1000 completes the task with null, and
			// TrySetResult ignores later results.
			void handler(int requestCode, global::Android.App.Result resultCode, global::Android.Content.Intent data)
			{
				if (requestCode == 1000 && resultCode == global::Android.App.Result.Ok && data != null) {
					selecionaFotoResult.TrySetResult(data.Data);
				} else {
					selecionaFotoResult.TrySetResult(null);
				}
			}

			(Aplicativo.Instance as AplicativoAndroid)!.MainActivity.ActivityResult += handler;


			// The request code 1000 passed below must match the one checked in handler.
			Intent intent = new Intent();
			intent.SetType(Filtro);
			intent.SetAction(Intent.ActionGetContent);
			(Aplicativo.Instance as AplicativoAndroid)!.MainActivity.StartActivityForResult(Intent.CreateChooser(intent, Titulo), 1000);

			global::Android.Net.Uri result = await selecionaFotoResult.Task;
			(Aplicativo.Instance as AplicativoAndroid)!.MainActivity.ActivityResult -= handler;

			if (result != null) {
				return this.GetPathToImage(result);
			}

			return "";
		}

		/// <summary>
		/// Loads Firmware\NomeEnum into one array sized by the stream length; returns null when the
		/// resource is missing.
		/// </summary>
		public byte[] OpenFirmware(string NomeEnum)
		{
			var resourcesService = Aplicativo.Instance.GetService<ResourcesService>();
			using (Stream ResourceStream = resourcesService.GetResourceStream($@"Firmware\{NomeEnum}")) {
				if (ResourceStream != null) {
					byte[] fwBytes = new byte[ResourceStream.Length];
					int lidos = 0, n;
					// Read may return fewer bytes than asked, so this loops until the array is
					// full or Read returns 0.
					while (lidos < fwBytes.Length && (n = ResourceStream.Read(fwBytes, lidos, fwBytes.Length - lidos)) > 0)
						lidos += n;
					return fwBytes;
				}
			}
			return null;
		}

		public long GetSizeFromObb(string folder, string file)
		{
			return Aplicativo.Instance.GetService<ResourcesService>().GetResourceSize(Path.Combine(folder, file));
		}

		/// <summary>
		/// Copies the resource to dest, replacing an existing file; nothing is written when the
		/// resource is missing.
		/// </summary>
		public void ExtractFileFromObb(string folder, string file, string dest)
		{

			using (Stream ResourceStream = Aplicativo.Instance.GetService<ResourcesService>().GetResourceStream(Path.Combine(folder, file))) {
				if (ResourceStream != null) {
					FileStream FinalStream = File.Create(dest);
					ResourceStream.CopyTo(FinalStream);
					FinalStream.Flush();
					FinalStream.Close();
				}
			}
		}

		/// <summary>
		/// The patch expansion file is searched first and the main one only as a fallback, so a
		/// patch entry overrides a main entry of the same name.
		/// </summary>
		private byte[] ReadFileFromObb(string fileName)
		{
			Java.IO.File obbDir = (Aplicativo.Instance as AplicativoAndroid)!.MainActivity.ObbDir;
			string fileDir = obbDir.AbsolutePath;

			byte[] bytesFile = TryExtractZipFile(Path.Combine(fileDir, ExpansionFileInfo.PatchExpansionFileName), fileName);

			if (bytesFile != null) {
				return bytesFile;
			} else {
				return TryExtractZipFile(Path.Combine(fileDir, ExpansionFileInfo.MainExpansionFileName), fileName);
			}
		}

		public byte[] OpenArquivoFalhas(string NomeArquivo)
		{
			// The entry path is the hashed folder name and the hashed file name, joined with the
			// forward slash that ZIP entry names use.
			string fileName = HashUtil.HashFileName("Defeitos")
				+ "/" + HashUtil.HashFileName(NomeArquivo);
			byte[] bytesFile = ReadFileFromObb(fileName);

			return bytesFile;
		}

		/// <summary>
		/// Opens the ZIP with UTF-8 entry names and the configured password, and writes the named
		/// entry into destStream; errors are not caught here.
		/// </summary>
		void TryExtractZipFile(string ZipFile, string Filename, Stream destStream)
		{
			SettingsService settings = Aplicativo.Instance.GetService<SettingsService>();

			using (var zip = new Ionic.Zip.ZipFile(ZipFile, Encoding.UTF8)
			{
				Password = settings.ZipPassword
			}) {
				zip.ExtractToStream(Filename, destStream);
			}
		}

		byte[] TryExtractZipFile(string ZipFile, string Filename)
		{
			using (MemoryStream destStream = new MemoryStream()) {
				TryExtractZipFile(ZipFile, Filename, destStream);
				// An empty result counts as not found, so a zero-byte entry in the patch file also
				// sends ReadFileFromObb on to the main file.
				return destStream.Length > 0 ? destStream.ToArray() : null;
			}
		}
	}
}
