/*
 * Runs the Bluetooth link to the scanner on Android. CheckEnabled, ListarScannersAsync and
 * ParearAsync each register a broadcast receiver on the main activity for one wait and unregister
 * it in a finally block. Start launches a loop that connects an RFCOMM socket and reads lines
 * until the link fails, then retries every two seconds until StopAsync cancels it. That loop,
 * Escrever and Desconectar share the socket and its stream under one lock; outgoing messages are
 * Latin-1 text ending in CR LF.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Bluetooth;
using Android.Content;
using Java.Util;
using NLog;
using Raven.ScannerDiesel.Core;
using Raven.ScannerDiesel.Core.Services;
using Scanner3.Droid.Services.Bluetooth;

namespace Scanner3.Droid.Services
{
    /// <summary>
    /// Link to the scanner over the Android Bluetooth adapter: discovery and pairing through the
    /// broadcast receivers, and an RFCOMM socket that carries one "Cmd=args" message per line.
    /// </summary>
    [ServiceMapping(typeof(BluetoothService))]
    public class BluetoothAndroid : BluetoothService
    {
        private static readonly Logger logger = LogManager.GetLogger(typeof(BluetoothAndroid).FullName);
        /// <summary>
        /// Serial port profile.
        /// </summary>
        private static readonly UUID SppUuid = UUID.FromString("00001101-0000-1000-8000-00805F9B34FB");
        /// <summary>
        /// Appended to every outgoing message; Ler takes either byte as a line end, so replies may
        /// end in CR, LF or both.
        /// </summary>
        private static readonly byte[] FimDeLinha = { (byte)'\r', (byte)'\n' };

        /// <summary>
        /// Null on a device without Bluetooth: CheckEnabled then returns false, and the list and
        /// pair methods stop early.
        /// </summary>
        private readonly BluetoothAdapter adapter = BluetoothAdapter.DefaultAdapter;
        /// <summary>
        /// Guards socket and saida, which the connect loop sets and clears while Escrever and
        /// Desconectar use them from other threads.
        /// </summary>
        private readonly object sync = new object();
        private BluetoothSocket socket;
        private Stream saida;
        /// <summary>
        /// Non-null from Start until StopAsync, which treats null as nothing to stop.
        /// </summary>
        private CancellationTokenSource cts;
        private Task conexao;
        private ConnectionBroadcastReceiver connectionReceiver;
        private bool conectado;

        public BluetoothAndroid(Aplicativo Aplicativo)
            : base(Aplicativo)
        {
        }

        private static Context Context => ((AplicativoAndroid)Aplicativo.Instance).MainActivity;

        /// <summary>
        /// While true the loop keeps running and waking every two seconds, but makes no connection
        /// attempt.
        /// </summary>
        public override bool NaoConectar { get; set; }

        public override bool Running => conexao != null && !conexao.IsCompleted;

        public override bool BluetoothConectado => conectado;

        public override async Task<bool> CheckEnabled()
        {
            if (adapter == null)
                return false;
            if (adapter.IsEnabled)
                return true;

            // TrySetResult lets a second turned-on event pass, where SetResult would throw.
            var ligou = new TaskCompletionSource<bool>();
            var receiver = new AdapterBroadcastReceiver();
            receiver.BluetoothAdapterTurnedOn += (s, e) => ligou.TrySetResult(true);
            Context.RegisterReceiver(receiver, new IntentFilter(BluetoothAdapter.ActionStateChanged));
            try
            {
                // Waits at most 10 s; on timeout, or when Enable returns false, the result is the
                // adapter's state at that moment.
                if (adapter.Enable())
                    await Task.WhenAny(ligou.Task, Task.Delay(10000));
            }
            finally
            {
                Context.UnregisterReceiver(receiver);
            }
            return adapter.IsEnabled;
        }

        public override async Task<ListarScannersResult> ListarScannersAsync(Result<IList<IScanner>> Scanners)
        {
            if (!await CheckEnabled())
                return ListarScannersResult.BluetoothDesativado;

            if (adapter.IsDiscovering)
                adapter.CancelDiscovery();

            var receiver = new DiscoveryBroadcastReceiver();
            var filtro = new IntentFilter(BluetoothDevice.ActionFound);
            filtro.AddAction(BluetoothAdapter.ActionDiscoveryStarted);
            filtro.AddAction(BluetoothAdapter.ActionDiscoveryFinished);
            filtro.AddAction(BluetoothDevice.ActionUuid);
            Context.RegisterReceiver(receiver, filtro);
            try
            {
                if (!adapter.StartDiscovery())
                    return ListarScannersResult.Erro;
                await receiver.Task;
            }
            finally
            {
                Context.UnregisterReceiver(receiver);
            }

            // The found scanners go back through the caller's Result holder; the return value only
            // gives the outcome.
            Scanners.Value = receiver.Scanners.ToList();
            return ListarScannersResult.Ok;
        }

        /// <summary>
        /// The adapter then reports the end of discovery, which ends ListarScannersAsync.
        /// </summary>
        public override void CancelarListarScanners()
        {
            adapter?.CancelDiscovery();
        }

        public override async Task<ParearScannerResult> ParearAsync(IScanner Scanner)
        {
            if (!await CheckEnabled())
                return ParearScannerResult.BluetoothDesativado;
            // Only a Scanner already marked paired skips the check; other IScanner types go by the
            // device's bond state, so a device the OS already bonded returns Ok without
            // CreateBond.
            if ((Scanner as Scanner)?.Pareado == true)
                return ParearScannerResult.Ok;

            var device = adapter.GetRemoteDevice(Scanner.Address);
            if (device.BondState != Bond.Bonded)
            {
                if (!device.CreateBond())
                    return ParearScannerResult.FalhaAoParear;
                // The user confirms the pairing on the system dialog; give up after 30 s.
                for (int i = 0; i < 300 && device.BondState != Bond.Bonded; i++)
                    await Task.Delay(100);
            }
            return device.BondState == Bond.Bonded ? ParearScannerResult.Ok : ParearScannerResult.FalhaAoParear;
        }

        /// <summary>
        /// Keeps a link to the scanner at BtAddress until StopAsync: connects, reads, and reconnects
        /// when the link drops.
        /// </summary>
        public override void Start(string BtAddress)
        {
            // A second Start while the loop runs is ignored, whatever its address, until
            // StopAsync.
            if (Running)
                return;
            var token = (cts = new CancellationTokenSource()).Token;

            connectionReceiver = new ConnectionBroadcastReceiver(BtAddress);
            // A dropped link closes the socket, which ends the blocking read in Ler so the loop
            // reconnects.
            connectionReceiver.ConnectionChanged += c => { if (!c) Desconectar(); };
            var filtro = new IntentFilter(BluetoothDevice.ActionAclConnected);
            filtro.AddAction(BluetoothDevice.ActionAclDisconnected);
            Context.RegisterReceiver(connectionReceiver, filtro);

            // LongRunning gives the blocking Connect and Read calls a dedicated thread instead of
            // a pool thread.
            conexao = Task.Factory.StartNew(() => Conectar(BtAddress, token), TaskCreationOptions.LongRunning);
        }

        public override async Task StopAsync()
        {
            var c = cts;
            var tarefa = conexao;
            if (c == null)
                return;
            // Cleared so a second StopAsync returns at once.
            cts = null;
            c.Cancel();
            // Closing the socket unblocks Read; the cancel alone is seen only after the next read
            // returns.
            Desconectar();
            if (connectionReceiver != null)
            {
                Context.UnregisterReceiver(connectionReceiver);
                connectionReceiver = null;
            }
            // Awaiting the loop means no further connect attempt or connection event follows once
            // StopAsync completes.
            if (tarefa != null)
                await tarefa;
        }

        /// <summary>
        /// Drops the current link; Start's loop connects again.
        /// </summary>
        public override void Desconectar()
        {
            lock (sync)
            {
                try
                {
                    socket?.Close();
                }
                catch (Exception e)
                {
                    logger.Debug(e, "Erro ao fechar o socket");
                }
            }
        }

        /// <summary>
        /// Each pass stops discovery, connects, publishes the socket, reads until the link ends,
        /// then clears and closes in finally and waits. E.g. the scanner powers off: Read throws,
        /// the error is logged at Debug, disconnected is reported, and two seconds later the next
        /// pass tries again.
        /// </summary>
        private void Conectar(string BtAddress, CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                if (!NaoConectar && !string.IsNullOrEmpty(BtAddress))
                {
                    BluetoothSocket s = null;
                    try
                    {
                        // Discovery is cancelled first because a running scan slows RFCOMM
                        // connects.
                        adapter.CancelDiscovery();
                        s = adapter.GetRemoteDevice(BtAddress).CreateRfcommSocketToServiceRecord(SppUuid);
                        s.Connect();
                        // Published only after Connect succeeds, so Escrever never writes to a
                        // socket that is still connecting.
                        lock (sync)
                        {
                            socket = s;
                            saida = s.OutputStream;
                        }
                        AlterarConexao(true);
                        Ler(s.InputStream, token);
                    }
                    catch (Exception e)
                    {
                        logger.Debug("Sem conexão com {0}: {1}", BtAddress, e.Message);
                    }
                    finally
                    {
                        lock (sync)
                        {
                            socket = null;
                            saida = null;
                        }
                        try
                        {
                            s?.Close();
                        }
                        catch (Exception)
                        {
                        }
                        // Raises the event only if a connection had been reported, so the repeated
                        // failed attempts stay silent.
                        AlterarConexao(false);
                    }
                }
                token.WaitHandle.WaitOne(2000);
            }
        }

        private void AlterarConexao(bool Conectado)
        {
            if (conectado != Conectado)
            {
                conectado = Conectado;
                RaiseConnectionChaged();
            }
        }

        /// <summary>
        /// Each line ("\r" or "\n" ends it) is one message, split at its first '=' into command and
        /// arguments; without '=' the arguments are null.
        /// </summary>
        private void Ler(Stream entrada, CancellationToken token)
        {
            var linha = new StringBuilder();
            var buffer = new byte[1024];
            int lidos;
            // The token is checked only between reads; a read blocked on the socket ends when data
            // arrives or the socket is closed, and a read of 0 bytes ends the loop.
            while (!token.IsCancellationRequested && (lidos = entrada.Read(buffer, 0, buffer.Length)) > 0)
            {
                for (int i = 0; i < lidos; i++)
                {
                    // Each byte becomes the char of the same value, the Latin-1 decoding that
                    // matches EnviarComando's encoding.
                    var c = (char)buffer[i];
                    // In a CR LF pair the second terminator finds the line empty and is skipped.
                    if (c != '\r' && c != '\n')
                    {
                        linha.Append(c);
                    }
                    else if (linha.Length > 0)
                    {
                        var mensagem = linha.ToString();
                        linha.Clear();
                        // Split at the first '=' only: "Versao=010203011305" gives Versao and
                        // 010203011305, "A=b=c" gives A and b=c, and "A=" gives A and an empty
                        // string.
                        var indice = mensagem.IndexOf('=');
                        if (indice > -1)
                            OnComandoRecebido(mensagem.Substring(0, indice), mensagem.Substring(indice + 1), null);
                        else
                            OnComandoRecebido(mensagem, null, null);
                    }
                }
            }
        }

        /// <summary>
        /// Writing under the lock keeps two messages from interleaving and keeps saida from being
        /// cleared mid-write.
        /// </summary>
        private void Escrever(byte[] Dados)
        {
            lock (sync)
            {
                if (saida == null)
                {
                    logger.Debug("Comando não enviado: sem conexão");
                    return;
                }
                try
                {
                    saida.Write(Dados, 0, Dados.Length);
                    saida.Flush();
                }
                catch (Exception e)
                {
                    logger.Warn(e, "Erro ao enviar comando");
                    // Closing on a failed write also ends the loop's Read, which starts a
                    // reconnect.
                    socket?.Close();
                }
            }
        }

        protected override void EnviarComando(string Comando)
        {
            // Latin1 gives one byte per char; with CR LF, "Ping_Normal" becomes 13 bytes.
            Escrever(Encoding.Latin1.GetBytes(Comando).Concat(FimDeLinha).ToArray());
        }

        protected override void EnviarComando(string Comando, string Dados)
        {
            EnviarComando(Comando + "=" + Dados);
        }

        protected override void EnviarComando(string Comando, byte[] Dados)
        {
            Escrever(Encoding.Latin1.GetBytes(Comando + "=").Concat(Dados).Concat(FimDeLinha).ToArray());
        }
    }
}
