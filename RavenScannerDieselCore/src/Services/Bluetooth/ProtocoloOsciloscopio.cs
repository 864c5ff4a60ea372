/*
 * Sends oscilloscope commands through a BluetoothService and turns each text reply from the device
 * into a result enum. Each public method builds a handler closure over a local done flag and
 * result, registers it for one or two reply commands, sends its request, polls every 100 ms until
 * the handler sets done or the link drops, and then removes the handler. Successful configuration
 * and calibration-status replies are also passed to the OnComandoRecebido callback, tagged
 * "OSC_ConURC" and with a null buffer. No wait has a timeout, so a connected device that never
 * answers keeps the returned task pending.
 */
using System;
using System.Threading.Tasks;
using Java.Nio;

namespace Raven.ScannerDiesel.Core.Services.Bluetooth
{
    /// <summary>
    /// Keeps no per-call state in fields. Each call's done flag and result live in that call's own
    /// closure, so nothing carries over from one call to the next.
    /// </summary>
    public class ProtocoloOsciloscopio
    {
        /// <summary>
        /// Used by every call. Handlers are added to it and removed from it, commands go out
        /// through it, and its BluetoothConectado flag is one of the two ways each wait loop ends.
        /// </summary>
        private BluetoothService btService;
        /// <summary>
        /// Reached only from the OscConfig and OscStatusCal branches of the handlers. It is always
        /// called with "OSC_ConURC" first, the reply text second and a null ByteBuffer third.
        /// </summary>
        private Action<string, string, ByteBuffer> OnComandoRecebido;

        /// <summary>
        /// Stores both references as given, with no null check. A null service fails at the first
        /// call, and a null callback fails at the first reply that is forwarded to it.
        /// </summary>
        public ProtocoloOsciloscopio(BluetoothService service, Action<string, string, ByteBuffer> OnComandoRecebido)
        {
            btService = service;
            this.OnComandoRecebido = OnComandoRecebido;
        }

        /// <summary>
        /// Sends OscStart and listens on both OscStart and OscConUrc. An OscStart reply carries an
        /// error code that is mapped directly; for example, "Erro_02" gives
        /// ErroHardwareNaoInstalado. An OscConUrc reply is a status whose run bit chooses between
        /// OkRun and OkStop.
        /// </summary>
        public async Task<OscStartResult> Start()
        {
            bool done = false;
            // Stays ErroBt unless the handler writes a mapped value. It is also forced back to
            // ErroBt after the wait if the link is down.
            OscStartResult ret = OscStartResult.ErroBt;
            var handler = new BluetoothService.BluetoothCommandDelegate((c, s, a) =>
            {
                // Both registered commands reach this single handler, so c chooses the branch.
                // OscStart carries an error code, and any other command, which here can only be
                // OscConUrc, carries the status fields.
                if (c == ComandosBluetooth.OscStart)
                {
                    // Set before the mapping so that only the default case has to undo it.
                    done = true;
                    switch (a)
                    {
                        case "Erro_I":
                            ret = OscStartResult.NaoSuportado;
                            break;
                        case "Erro_01":
                            ret = OscStartResult.ErroSistemaConectado;
                            break;
                        case "Erro_02":
                            ret = OscStartResult.ErroHardwareNaoInstalado;
                            break;
                        case "Erro_03":
                            ret = OscStartResult.ErroLicenca;
                            break;
                        case "Erro_04":
                            ret = OscStartResult.OsciloscopioInicializado;
                            break;
                        // An unrecognised OscStart text clears done again, so the wait goes on for
                        // a later reply instead of ending with ErroBt.
                        default:
                            done = false;
                            break;
                    }
                }
                else
                {
                    // The status reply carries '~'-separated fields; field 1 is a hex byte whose
                    // bit 0 tells whether the scope is running. A reply with fewer than two fields
                    // or a non-hex field 1 throws here, inside the handler, and done stays false.
                    var v = a.Split('~');
                    var estatusByte = Convert.ToByte(v[1], 16);
                    // Example: field "03" gives 0x03 & 0x01 = 1, so the result is OkRun; "02"
                    // gives 0 and OkStop.
                    var hasPonteiro = (estatusByte & 0x01) == 0x01;
                    ret = hasPonteiro ? OscStartResult.OkRun : OscStartResult.OkStop;
                    done = true;
                }
            });
            // Both handlers are registered before the command is sent, so a quick reply cannot
            // arrive while nothing is listening for it.
            btService.AddHandler(ComandosBluetooth.OscStart, handler);
            btService.AddHandler(ComandosBluetooth.OscConUrc, handler);
            btService.EnviarComando(ComandosBluetooth.OscStart);

            // Checks the captured done flag at 0, 100, 200 and 300 ms and so on. A reply that
            // lands 250 ms after sending is first seen on the fourth check, so the call returns
            // about 300 ms in.
            while (!done && btService.BluetoothConectado)
                await Task.Delay(100);
            // Both handlers are removed even when the wait ended because the link dropped, so a
            // late reply no longer writes into this call's locals.
            btService.RemoveHandler(ComandosBluetooth.OscStart, handler);
            btService.RemoveHandler(ComandosBluetooth.OscConUrc, handler);

            // A lost link overrides any result already set, so a reply that arrived just before
            // the drop is still reported as ErroBt.
            if (!btService.BluetoothConectado)
                ret = OscStartResult.ErroBt;
            return ret;
        }

        /// <summary>
        /// Sends OscStop and listens on OscStop only. The first reply ends the wait, whatever its
        /// text.
        /// </summary>
        public async Task<OscStopResult> Stop()
        {
            bool done = false;
            OscStopResult ret = OscStopResult.ErroBt;
            var handler = new BluetoothService.BluetoothCommandDelegate((c, s, a) =>
            {
                switch (a)
                {
                    case "Erro_I":
                        ret = OscStopResult.NaoSuportado;
                        break;
                    case "Erro_01":
                        ret = OscStopResult.ErroNaoInicializado;
                        break;
                    // Covers every other reply text, so Ok means only that the device answered
                    // without one of the two known error codes.
                    default:
                        ret = OscStopResult.Ok;
                        break;
                }
                // Set after every branch, so the first OscStop reply always ends the wait.
                done = true;
            });
            btService.AddHandler(ComandosBluetooth.OscStop, handler);
            btService.EnviarComando(ComandosBluetooth.OscStop);

            while (!done && btService.BluetoothConectado)
                await Task.Delay(100);
            btService.RemoveHandler(ComandosBluetooth.OscStop, handler);

            // As in Start, a dropped link takes priority over whatever the handler chose.
            if (!btService.BluetoothConectado)
                ret = OscStopResult.ErroBt;
            return ret;
        }

        /// <summary>
        /// Sends OscRunStop but listens only on OscConfig and OscError, so only a configuration or
        /// error reply can end this wait; a reply under any other command is ignored. The same
        /// pattern, with the same mapping, is repeated by every method in the COMANDOS region.
        /// </summary>
        public async Task<OscCommandResult> RunStop()
        {
            var ret = OscCommandResult.ErroBt;
            var done = false;
            var handler = new BluetoothService.BluetoothCommandDelegate((c, s, a) =>
            {
                // An OscError whose text is neither Erro_01 nor Erro_02 still ends the wait and
                // leaves ErroBt as the result.
                if (c == ComandosBluetooth.OscError)
                {
                    switch (a)
                    {
                        case "Erro_01":
                            ret = OscCommandResult.OsciloscopioNaoInicializado;
                            break;
                        case "Erro_02":
                            ret = OscCommandResult.OsciloscopioOcupado;
                            break;
                    }
                    done = true;
                }
                else
                {
                    // The callback runs before done is set, so the configuration text has been
                    // handed on before the task returned by RunStop completes.
                    OnComandoRecebido("OSC_ConURC", a, null);
                    done = true;
                    ret = OscCommandResult.Ok;
                }
            });
            btService.AddHandler(ComandosBluetooth.OscConfig, handler);
            btService.AddHandler(ComandosBluetooth.OscError, handler);
            btService.EnviarComando(ComandosBluetooth.OscRunStop);

            // No BluetoothConectado check follows this wait. If the link drops before any reply,
            // ret keeps its ErroBt start value; if a reply came first, its mapped value is
            // returned unchanged.
            while (!done && btService.BluetoothConectado)
                await Task.Delay(100);
            btService.RemoveHandler(ComandosBluetooth.OscConfig, handler);
            btService.RemoveHandler(ComandosBluetooth.OscError, handler);

            return (ret);
        }

        /// <summary>
        /// Sends OscStatusCal and listens on it and on OscError. A status reply is forwarded to the
        /// callback and gives Ok, while OscError "Erro_01" gives CalibracaoPendente.
        /// </summary>
        public async Task<OscCalibracaoResult> StatusCalibracao()
        {
            var ret = OscCalibracaoResult.ErroBt;
            var done = false;
            var handler = new BluetoothService.BluetoothCommandDelegate((c, s, a) =>
            {
                // OscError is registered alongside OscStatusCal; an error other than Erro_01
                // leaves ErroBt.
                if (c == ComandosBluetooth.OscError)
                {
                    if (a == "Erro_01")
                        ret = OscCalibracaoResult.CalibracaoPendente;
                }
                else
                {
                    // The status text is forwarded with the same "OSC_ConURC" tag used for
                    // configuration replies, so the callback cannot tell them apart by its first
                    // argument.
                    OnComandoRecebido("OSC_ConURC", a, null);
                    ret = OscCalibracaoResult.Ok;
                }

                // Reached after either branch, so any reply on either registered command ends the
                // wait.
                done = true;
            });
            btService.AddHandler(ComandosBluetooth.OscStatusCal, handler);
            btService.AddHandler(ComandosBluetooth.OscError, handler);
            btService.EnviarComando(ComandosBluetooth.OscStatusCal);

            while (!done && btService.BluetoothConectado)
                await Task.Delay(100);
            btService.RemoveHandler(ComandosBluetooth.OscStatusCal, handler);
            btService.RemoveHandler(ComandosBluetooth.OscError, handler);

            // A dropped link wins over any status already mapped, including CalibracaoPendente.
            if (!btService.BluetoothConectado)
                ret = OscCalibracaoResult.ErroBt;
            return ret;
        }

        /// <summary>
        /// Sends OscCalibra0V and listens on that command only. Just the exact texts "OK" and
        /// "Erro" are mapped, and because a string switch compares ordinally, "ok" or "ERRO" count
        /// as unknown.
        /// </summary>
        public async Task<OscAutoCalibracaoResult> Calibra0V()
        {
            bool done = false;
            OscAutoCalibracaoResult ret = OscAutoCalibracaoResult.ErroBt;
            var handler = new BluetoothService.BluetoothCommandDelegate((c, s, a) =>
            {
                switch (a)
                {
                    case "OK":
                        ret = OscAutoCalibracaoResult.Ok;
                        break;
                    case "Erro":
                        ret = OscAutoCalibracaoResult.Erro;
                        break;
                }
                // Any text ends the wait. An unmapped one leaves ErroBt even though the link is
                // still up.
                done = true;
            });
            btService.AddHandler(ComandosBluetooth.OscCalibra0V, handler);
            btService.EnviarComando(ComandosBluetooth.OscCalibra0V);

            while (!done && btService.BluetoothConectado)
                await Task.Delay(100);
            btService.RemoveHandler(ComandosBluetooth.OscCalibra0V, handler);

            // A dropped link after the wait overrides an already received "OK" or "Erro".
            if (!btService.BluetoothConectado)
                ret = OscAutoCalibracaoResult.ErroBt;
            return ret;
        }

        #region COMANDOS

        /// <summary>
        /// Sends OscSingle with no parameter and waits for an OscConfig or OscError reply, mapped
        /// exactly as in RunStop.
        /// </summary>
        public async Task<OscCommandResult> Single()
        {
            var ret = OscCommandResult.ErroBt;
            var done = false;
            var handler = new BluetoothService.BluetoothCommandDelegate((c, s, a) =>
            {
                if (c == ComandosBluetooth.OscError)
                {
                    switch (a)
                    {
                        case "Erro_01":
                            ret = OscCommandResult.OsciloscopioNaoInicializado;
                            break;
                        case "Erro_02":
                            ret = OscCommandResult.OsciloscopioOcupado;
                            break;
                    }
                    done = true;
                }
                else
                {
                    OnComandoRecebido("OSC_ConURC", a, null);
                    done = true;
                    ret = OscCommandResult.Ok;
                }
            });
            // OscError is registered by every method in this region, so Erro_01 and Erro_02 map to
            // the same two results whichever command was sent.
            btService.AddHandler(ComandosBluetooth.OscConfig, handler);
            btService.AddHandler(ComandosBluetooth.OscError, handler);
            btService.EnviarComando(ComandosBluetooth.OscSingle);

            while (!done && btService.BluetoothConectado)
                await Task.Delay(100);
            btService.RemoveHandler(ComandosBluetooth.OscConfig, handler);
            btService.RemoveHandler(ComandosBluetooth.OscError, handler);

            // Like RunStop, this returns without checking the link, so ErroBt here means either a
            // dropped link or an unmapped OscError text.
            return (ret);
        }

        /// <summary>
        /// Sends OscAutoSet with valor as its parameter, converted by ToHexString(2), and then
        /// waits like the other configuration commands.
        /// </summary>
        public async Task<OscCommandResult> AutoSet(int valor)
        {
            var ret = OscCommandResult.ErroBt;
            var done = false;
            var handler = new BluetoothService.BluetoothCommandDelegate((c, s, a) =>
            {
                if (c == ComandosBluetooth.OscError)
                {
                    switch (a)
                    {
                        case "Erro_01":
                            ret = OscCommandResult.OsciloscopioNaoInicializado;
                            break;
                        case "Erro_02":
                            ret = OscCommandResult.OsciloscopioOcupado;
                            break;
                    }
                    done = true;
                }
                else
                {
                    OnComandoRecebido("OSC_ConURC", a, null);
                    done = true;
                    ret = OscCommandResult.Ok;
                }
            });
            btService.AddHandler(ComandosBluetooth.OscConfig, handler);
            btService.AddHandler(ComandosBluetooth.OscError, handler);
            // The second argument is the only thing that sets this call apart from Single: the
            // parameter string that follows the command.
            btService.EnviarComando(ComandosBluetooth.OscAutoSet, valor.ToHexString(2));

            while (!done && btService.BluetoothConectado)
                await Task.Delay(100);
            btService.RemoveHandler(ComandosBluetooth.OscConfig, handler);
            btService.RemoveHandler(ComandosBluetooth.OscError, handler);

            return (ret);
        }

        /// <summary>
        /// Sends OscTempoMudaEscala with Escala converted by ToHexString(2); the reply handling
        /// matches the rest of the region.
        /// </summary>
        public async Task<OscCommandResult> TempoMudaEscala(int Escala)
        {
            var ret = OscCommandResult.ErroBt;
            var done = false;
            var handler = new BluetoothService.BluetoothCommandDelegate((c, s, a) =>
            {
                if (c == ComandosBluetooth.OscError)
                {
                    switch (a)
                    {
                        case "Erro_01":
                            ret = OscCommandResult.OsciloscopioNaoInicializado;
                            break;
                        case "Erro_02":
                            ret = OscCommandResult.OsciloscopioOcupado;
                            break;
                    }
                    done = true;
                }
                else
                {
                    OnComandoRecebido("OSC_ConURC", a, null);
                    done = true;
                    ret = OscCommandResult.Ok;
                }
            });
            btService.AddHandler(ComandosBluetooth.OscConfig, handler);
            btService.AddHandler(ComandosBluetooth.OscError, handler);
            // The same width argument of 2 is used here as in AutoSet, so both commands receive
            // their value through the same conversion.
            btService.EnviarComando(ComandosBluetooth.OscTempoMudaEscala, Escala.ToHexString(2));

            while (!done && btService.BluetoothConectado)
                await Task.Delay(100);
            btService.RemoveHandler(ComandosBluetooth.OscConfig, handler);
            btService.RemoveHandler(ComandosBluetooth.OscError, handler);

            return (ret);
        }

        /// <summary>
        /// Same pattern as TempoMudaEscala, but valor goes through ToHexString(4) instead of
        /// ToHexString(2).
        /// </summary>
        public async Task<OscCommandResult> TempoHorizontal(int valor)
        {
            var ret = OscCommandResult.ErroBt;
            var done = false;
            var handler = new BluetoothService.BluetoothCommandDelegate((c, s, a) =>
            {
                if (c == ComandosBluetooth.OscError)
                {
                    switch (a)
                    {
                        case "Erro_01":
                            ret = OscCommandResult.OsciloscopioNaoInicializado;
                            break;
                        case "Erro_02":
                            ret = OscCommandResult.OsciloscopioOcupado;
                            break;
                    }
                    done = true;
                }
                else
                {
                    OnComandoRecebido("OSC_ConURC", a, null);
                    done = true;
                    ret = OscCommandResult.Ok;
                }
            });
            btService.AddHandler(ComandosBluetooth.OscConfig, handler);
            btService.AddHandler(ComandosBluetooth.OscError, handler);
            // The width argument of 4 is the only difference from TempoMudaEscala besides the
            // command itself.
            btService.EnviarComando(ComandosBluetooth.OscTempoHorizontal, valor.ToHexString(4));

            while (!done && btService.BluetoothConectado)
                await Task.Delay(100);
            btService.RemoveHandler(ComandosBluetooth.OscConfig, handler);
            btService.RemoveHandler(ComandosBluetooth.OscError, handler);

            return (ret);
        }

        /// <summary>
        /// Sends OscCHXMudaAcoplamento through EnviarComandoFormat, which receives the raw Canal
        /// integer rather than a hex string. Canal is not range-checked here.
        /// </summary>
        public async Task<OscCommandResult> CanalMudaAcoplamento(int Canal)
        {
            var ret = OscCommandResult.ErroBt;
            var done = false;
            var handler = new BluetoothService.BluetoothCommandDelegate((c, s, a) =>
            {
                if (c == ComandosBluetooth.OscError)
                {
                    switch (a)
                    {
                        case "Erro_01":
                            ret = OscCommandResult.OsciloscopioNaoInicializado;
                            break;
                        case "Erro_02":
                            ret = OscCommandResult.OsciloscopioOcupado;
                            break;
                    }
                    done = true;
                }
                else
                {
                    OnComandoRecebido("OSC_ConURC", a, null);
                    done = true;
                    ret = OscCommandResult.Ok;
                }
            });
            btService.AddHandler(ComandosBluetooth.OscConfig, handler);
            btService.AddHandler(ComandosBluetooth.OscError, handler);
            // EnviarComandoFormat, not EnviarComando, is used whenever the command takes a channel
            // number.
            btService.EnviarComandoFormat(ComandosBluetooth.OscCHXMudaAcoplamento, Canal);

            while (!done && btService.BluetoothConectado)
                await Task.Delay(100);
            btService.RemoveHandler(ComandosBluetooth.OscConfig, handler);
            btService.RemoveHandler(ComandosBluetooth.OscError, handler);

            return (ret);
        }

        /// <summary>
        /// Same as CanalMudaAcoplamento, but with OscCHXMudaAutoRange as the command.
        /// </summary>
        public async Task<OscCommandResult> CanalMudaAutoRange(int Canal)
        {
            var ret = OscCommandResult.ErroBt;
            var done = false;
            var handler = new BluetoothService.BluetoothCommandDelegate((c, s, a) =>
            {
                if (c == ComandosBluetooth.OscError)
                {
                    switch (a)
                    {
                        case "Erro_01":
                            ret = OscCommandResult.OsciloscopioNaoInicializado;
                            break;
                        case "Erro_02":
                            ret = OscCommandResult.OsciloscopioOcupado;
                            break;
                    }
                    done = true;
                }
                else
                {
                    OnComandoRecebido("OSC_ConURC", a, null);
                    done = true;
                    ret = OscCommandResult.Ok;
                }
            });
            btService.AddHandler(ComandosBluetooth.OscConfig, handler);
            btService.AddHandler(ComandosBluetooth.OscError, handler);
            // Canal goes straight to EnviarComandoFormat here as well, with no conversion in this
            // method.
            btService.EnviarComandoFormat(ComandosBluetooth.OscCHXMudaAutoRange, Canal);

            while (!done && btService.BluetoothConectado)
                await Task.Delay(100);
            btService.RemoveHandler(ComandosBluetooth.OscConfig, handler);
            btService.RemoveHandler(ComandosBluetooth.OscError, handler);

            return (ret);
        }

        /// <summary>
        /// Sends OscCHXMudaEscala through EnviarComandoParametroFormat with two values: Escala
        /// converted by ToHexString(2) and the raw Canal.
        /// </summary>
        public async Task<OscCommandResult> CanalMudaEscala(int Canal, int Escala)
        {
            var ret = OscCommandResult.ErroBt;
            var done = false;
            var handler = new BluetoothService.BluetoothCommandDelegate((c, s, a) =>
            {
                if (c == ComandosBluetooth.OscError)
                {
                    switch (a)
                    {
                        case "Erro_01":
                            ret = OscCommandResult.OsciloscopioNaoInicializado;
                            break;
                        case "Erro_02":
                            ret = OscCommandResult.OsciloscopioOcupado;
                            break;
                    }
                    done = true;
                }
                else
                {
                    OnComandoRecebido("OSC_ConURC", a, null);
                    done = true;
                    ret = OscCommandResult.Ok;
                }
            });
            btService.AddHandler(ComandosBluetooth.OscConfig, handler);
            btService.AddHandler(ComandosBluetooth.OscError, handler);
            // The hex Escala string comes before Canal in this call, so swapping the two arguments
            // would change what is sent.
            btService.EnviarComandoParametroFormat(ComandosBluetooth.OscCHXMudaEscala, Escala.ToHexString(2), Canal);

            while (!done && btService.BluetoothConectado)
                await Task.Delay(100);
            btService.RemoveHandler(ComandosBluetooth.OscConfig, handler);
            btService.RemoveHandler(ComandosBluetooth.OscError, handler);

            return (ret);
        }

        /// <summary>
        /// Sends OscCHXMudaDetecPico formatted with Canal, handled like the other channel commands.
        /// </summary>
        public async Task<OscCommandResult> CanalMudaDetectaPico(int Canal)
        {
            var ret = OscCommandResult.ErroBt;
            var done = false;
            var handler = new BluetoothService.BluetoothCommandDelegate((c, s, a) =>
            {
                if (c == ComandosBluetooth.OscError)
                {
                    switch (a)
                    {
                        case "Erro_01":
                            ret = OscCommandResult.OsciloscopioNaoInicializado;
                            break;
                        case "Erro_02":
                            ret = OscCommandResult.OsciloscopioOcupado;
                            break;
                    }
                    done = true;
                }
                else
                {
                    OnComandoRecebido("OSC_ConURC", a, null);
                    done = true;
                    ret = OscCommandResult.Ok;
                }
            });
            btService.AddHandler(ComandosBluetooth.OscConfig, handler);
            btService.AddHandler(ComandosBluetooth.OscError, handler);
            btService.EnviarComandoFormat(ComandosBluetooth.OscCHXMudaDetecPico, Canal);

            while (!done && btService.BluetoothConectado)
                await Task.Delay(100);
            btService.RemoveHandler(ComandosBluetooth.OscConfig, handler);
            btService.RemoveHandler(ComandosBluetooth.OscError, handler);

            return (ret);
        }

        /// <summary>
        /// Sends OscCHXMudaFiltro formatted with Canal. The command constant, not the method name,
        /// decides what goes out.
        /// </summary>
        public async Task<OscCommandResult> CanalMudaFiltroPico(int Canal)
        {
            var ret = OscCommandResult.ErroBt;
            var done = false;
            var handler = new BluetoothService.BluetoothCommandDelegate((c, s, a) =>
            {
                if (c == ComandosBluetooth.OscError)
                {
                    switch (a)
                    {
                        case "Erro_01":
                            ret = OscCommandResult.OsciloscopioNaoInicializado;
                            break;
                        case "Erro_02":
                            ret = OscCommandResult.OsciloscopioOcupado;
                            break;
                    }
                    done = true;
                }
                else
                {
                    OnComandoRecebido("OSC_ConURC", a, null);
                    done = true;
                    ret = OscCommandResult.Ok;
                }
            });
            btService.AddHandler(ComandosBluetooth.OscConfig, handler);
            btService.AddHandler(ComandosBluetooth.OscError, handler);
            // Uses the same EnviarComandoFormat path as the other single-channel commands.
            btService.EnviarComandoFormat(ComandosBluetooth.OscCHXMudaFiltro, Canal);

            while (!done && btService.BluetoothConectado)
                await Task.Delay(100);
            btService.RemoveHandler(ComandosBluetooth.OscConfig, handler);
            btService.RemoveHandler(ComandosBluetooth.OscError, handler);

            return (ret);
        }

        /// <summary>
        /// Sends OscTriggerForce with no parameter. Success is signalled by an OscConfig reply,
        /// which is forwarded to the callback.
        /// </summary>
        public async Task<OscCommandResult> TriggerForce()
        {
            var ret = OscCommandResult.ErroBt;
            var done = false;
            var handler = new BluetoothService.BluetoothCommandDelegate((c, s, a) =>
            {
                if (c == ComandosBluetooth.OscError)
                {
                    switch (a)
                    {
                        case "Erro_01":
                            ret = OscCommandResult.OsciloscopioNaoInicializado;
                            break;
                        case "Erro_02":
                            ret = OscCommandResult.OsciloscopioOcupado;
                            break;
                    }
                    done = true;
                }
                else
                {
                    OnComandoRecebido("OSC_ConURC", a, null);
                    done = true;
                    ret = OscCommandResult.Ok;
                }
            });
            btService.AddHandler(ComandosBluetooth.OscConfig, handler);
            btService.AddHandler(ComandosBluetooth.OscError, handler);
            // With no parameter, nothing the caller passes can change this request, so each call
            // sends the same command.
            btService.EnviarComando(ComandosBluetooth.OscTriggerForce);

            while (!done && btService.BluetoothConectado)
                await Task.Delay(100);
            btService.RemoveHandler(ComandosBluetooth.OscConfig, handler);
            btService.RemoveHandler(ComandosBluetooth.OscError, handler);

            return (ret);
        }

        /// <summary>
        /// Sends OscTriggerMudaTipo with no argument and waits for the shared OscConfig or OscError
        /// reply.
        /// </summary>
        public async Task<OscCommandResult> TriggerMudaTipo()
        {
            var ret = OscCommandResult.ErroBt;
            var done = false;
            var handler = new BluetoothService.BluetoothCommandDelegate((c, s, a) =>
            {
                if (c == ComandosBluetooth.OscError)
                {
                    switch (a)
                    {
                        case "Erro_01":
                            ret = OscCommandResult.OsciloscopioNaoInicializado;
                            break;
                        case "Erro_02":
                            ret = OscCommandResult.OsciloscopioOcupado;
                            break;
                    }
                    done = true;
                }
                else
                {
                    OnComandoRecebido("OSC_ConURC", a, null);
                    done = true;
                    ret = OscCommandResult.Ok;
                }
            });
            btService.AddHandler(ComandosBluetooth.OscConfig, handler);
            btService.AddHandler(ComandosBluetooth.OscError, handler);
            btService.EnviarComando(ComandosBluetooth.OscTriggerMudaTipo);

            while (!done && btService.BluetoothConectado)
                await Task.Delay(100);
            btService.RemoveHandler(ComandosBluetooth.OscConfig, handler);
            btService.RemoveHandler(ComandosBluetooth.OscError, handler);

            return (ret);
        }

        /// <summary>
        /// Sends OscTriggerMudaModo with no argument; it differs from TriggerMudaTipo only in the
        /// command constant.
        /// </summary>
        public async Task<OscCommandResult> TriggerMudaModo()
        {
            var ret = OscCommandResult.ErroBt;
            var done = false;
            var handler = new BluetoothService.BluetoothCommandDelegate((c, s, a) =>
            {
                if (c == ComandosBluetooth.OscError)
                {
                    switch (a)
                    {
                        case "Erro_01":
                            ret = OscCommandResult.OsciloscopioNaoInicializado;
                            break;
                        case "Erro_02":
                            ret = OscCommandResult.OsciloscopioOcupado;
                            break;
                    }
                    done = true;
                }
                else
                {
                    OnComandoRecebido("OSC_ConURC", a, null);
                    done = true;
                    ret = OscCommandResult.Ok;
                }
            });
            btService.AddHandler(ComandosBluetooth.OscConfig, handler);
            btService.AddHandler(ComandosBluetooth.OscError, handler);
            btService.EnviarComando(ComandosBluetooth.OscTriggerMudaModo);

            while (!done && btService.BluetoothConectado)
                await Task.Delay(100);
            btService.RemoveHandler(ComandosBluetooth.OscConfig, handler);
            btService.RemoveHandler(ComandosBluetooth.OscError, handler);

            return (ret);
        }

        /// <summary>
        /// Sends OscTriggerMudaQuandoPulso with no argument, using the same reply mapping as the
        /// other trigger commands.
        /// </summary>
        public async Task<OscCommandResult> TriggerMudaQuandoPulso()
        {
            var ret = OscCommandResult.ErroBt;
            var done = false;
            var handler = new BluetoothService.BluetoothCommandDelegate((c, s, a) =>
            {
                if (c == ComandosBluetooth.OscError)
                {
                    switch (a)
                    {
                        case "Erro_01":
                            ret = OscCommandResult.OsciloscopioNaoInicializado;
                            break;
                        case "Erro_02":
                            ret = OscCommandResult.OsciloscopioOcupado;
                            break;
                    }
                    done = true;
                }
                else
                {
                    OnComandoRecebido("OSC_ConURC", a, null);
                    done = true;
                    ret = OscCommandResult.Ok;
                }
            });
            btService.AddHandler(ComandosBluetooth.OscConfig, handler);
            btService.AddHandler(ComandosBluetooth.OscError, handler);
            btService.EnviarComando(ComandosBluetooth.OscTriggerMudaQuandoPulso);

            while (!done && btService.BluetoothConectado)
                await Task.Delay(100);
            btService.RemoveHandler(ComandosBluetooth.OscConfig, handler);
            btService.RemoveHandler(ComandosBluetooth.OscError, handler);

            return (ret);
        }

        /// <summary>
        /// Sends OscTriggerMudaInclinacao with no argument, following the same wait and cleanup as
        /// the rest of the region.
        /// </summary>
        public async Task<OscCommandResult> TriggerMudaInclinacao()
        {
            var ret = OscCommandResult.ErroBt;
            var done = false;
            var handler = new BluetoothService.BluetoothCommandDelegate((c, s, a) =>
            {
                if (c == ComandosBluetooth.OscError)
                {
                    switch (a)
                    {
                        case "Erro_01":
                            ret = OscCommandResult.OsciloscopioNaoInicializado;
                            break;
                        case "Erro_02":
                            ret = OscCommandResult.OsciloscopioOcupado;
                            break;
                    }
                    done = true;
                }
                else
                {
                    OnComandoRecebido("OSC_ConURC", a, null);
                    done = true;
                    ret = OscCommandResult.Ok;
                }
            });
            btService.AddHandler(ComandosBluetooth.OscConfig, handler);
            btService.AddHandler(ComandosBluetooth.OscError, handler);
            btService.EnviarComando(ComandosBluetooth.OscTriggerMudaInclinacao);

            while (!done && btService.BluetoothConectado)
                await Task.Delay(100);
            btService.RemoveHandler(ComandosBluetooth.OscConfig, handler);
            btService.RemoveHandler(ComandosBluetooth.OscError, handler);

            return (ret);
        }

        /// <summary>
        /// Sends OscTriggerNivel with valor converted by ToHexString(8), the largest width argument
        /// used in this class.
        /// </summary>
        public async Task<OscCommandResult> TriggerNivel(int valor)
        {
            var ret = OscCommandResult.ErroBt;
            var done = false;
            var handler = new BluetoothService.BluetoothCommandDelegate((c, s, a) =>
            {
                if (c == ComandosBluetooth.OscError)
                {
                    switch (a)
                    {
                        case "Erro_01":
                            ret = OscCommandResult.OsciloscopioNaoInicializado;
                            break;
                        case "Erro_02":
                            ret = OscCommandResult.OsciloscopioOcupado;
                            break;
                    }
                    done = true;
                }
                else
                {
                    OnComandoRecebido("OSC_ConURC", a, null);
                    done = true;
                    ret = OscCommandResult.Ok;
                }
            });
            btService.AddHandler(ComandosBluetooth.OscConfig, handler);
            btService.AddHandler(ComandosBluetooth.OscError, handler);
            // A negative valor is handed to ToHexString unchanged; this method does not clamp it.
            btService.EnviarComando(ComandosBluetooth.OscTriggerNivel, valor.ToHexString(8));

            while (!done && btService.BluetoothConectado)
                await Task.Delay(100);
            btService.RemoveHandler(ComandosBluetooth.OscConfig, handler);
            btService.RemoveHandler(ComandosBluetooth.OscError, handler);

            return (ret);
        }

        /// <summary>
        /// Sends OscTriggerLength with valor converted by ToHexString(2), unlike TriggerNivel's 8.
        /// </summary>
        public async Task<OscCommandResult> TriggerLength(int valor)
        {
            var ret = OscCommandResult.ErroBt;
            var done = false;
            var handler = new BluetoothService.BluetoothCommandDelegate((c, s, a) =>
            {
                if (c == ComandosBluetooth.OscError)
                {
                    switch (a)
                    {
                        case "Erro_01":
                            ret = OscCommandResult.OsciloscopioNaoInicializado;
                            break;
                        case "Erro_02":
                            ret = OscCommandResult.OsciloscopioOcupado;
                            break;
                    }
                    done = true;
                }
                else
                {
                    OnComandoRecebido("OSC_ConURC", a, null);
                    done = true;
                    ret = OscCommandResult.Ok;
                }
            });
            btService.AddHandler(ComandosBluetooth.OscConfig, handler);
            btService.AddHandler(ComandosBluetooth.OscError, handler);
            // The width of 2 matches AutoSet and TempoMudaEscala rather than TriggerNivel.
            btService.EnviarComando(ComandosBluetooth.OscTriggerLength, valor.ToHexString(2));

            while (!done && btService.BluetoothConectado)
                await Task.Delay(100);
            btService.RemoveHandler(ComandosBluetooth.OscConfig, handler);
            btService.RemoveHandler(ComandosBluetooth.OscError, handler);

            return (ret);
        }

        /// <summary>
        /// Takes no channel argument. It sends OscTriggerCanal alone and leaves any choice of
        /// channel to the device.
        /// </summary>
        public async Task<OscCommandResult> TriggerCanalSelecionado()
        {
            var ret = OscCommandResult.ErroBt;
            var done = false;
            var handler = new BluetoothService.BluetoothCommandDelegate((c, s, a) =>
            {
                if (c == ComandosBluetooth.OscError)
                {
                    switch (a)
                    {
                        case "Erro_01":
                            ret = OscCommandResult.OsciloscopioNaoInicializado;
                            break;
                        case "Erro_02":
                            ret = OscCommandResult.OsciloscopioOcupado;
                            break;
                    }
                    done = true;
                }
                else
                {
                    OnComandoRecebido("OSC_ConURC", a, null);
                    done = true;
                    ret = OscCommandResult.Ok;
                }
            });
            btService.AddHandler(ComandosBluetooth.OscConfig, handler);
            btService.AddHandler(ComandosBluetooth.OscError, handler);
            // Plain EnviarComando is used here, unlike the Canal-based methods that go through
            // EnviarComandoFormat.
            btService.EnviarComando(ComandosBluetooth.OscTriggerCanal);

            while (!done && btService.BluetoothConectado)
                await Task.Delay(100);
            btService.RemoveHandler(ComandosBluetooth.OscConfig, handler);
            btService.RemoveHandler(ComandosBluetooth.OscError, handler);

            return (ret);
        }

        /// <summary>
        /// Sends OscTelaMais with no argument and maps the reply the same way as the other
        /// configuration commands.
        /// </summary>
        public async Task<OscCommandResult> TelaMais()
        {
            var ret = OscCommandResult.ErroBt;
            var done = false;
            var handler = new BluetoothService.BluetoothCommandDelegate((c, s, a) =>
            {
                if (c == ComandosBluetooth.OscError)
                {
                    switch (a)
                    {
                        case "Erro_01":
                            ret = OscCommandResult.OsciloscopioNaoInicializado;
                            break;
                        case "Erro_02":
                            ret = OscCommandResult.OsciloscopioOcupado;
                            break;
                    }
                    done = true;
                }
                else
                {
                    OnComandoRecebido("OSC_ConURC", a, null);
                    done = true;
                    ret = OscCommandResult.Ok;
                }
            });
            btService.AddHandler(ComandosBluetooth.OscConfig, handler);
            btService.AddHandler(ComandosBluetooth.OscError, handler);
            btService.EnviarComando(ComandosBluetooth.OscTelaMais);

            while (!done && btService.BluetoothConectado)
                await Task.Delay(100);
            btService.RemoveHandler(ComandosBluetooth.OscConfig, handler);
            btService.RemoveHandler(ComandosBluetooth.OscError, handler);

            return (ret);
        }

        /// <summary>
        /// Sends OscTelaMenos, the counterpart of TelaMais, with identical reply handling.
        /// </summary>
        public async Task<OscCommandResult> TelaMenos()
        {
            var ret = OscCommandResult.ErroBt;
            var done = false;
            var handler = new BluetoothService.BluetoothCommandDelegate((c, s, a) =>
            {
                if (c == ComandosBluetooth.OscError)
                {
                    switch (a)
                    {
                        case "Erro_01":
                            ret = OscCommandResult.OsciloscopioNaoInicializado;
                            break;
                        case "Erro_02":
                            ret = OscCommandResult.OsciloscopioOcupado;
                            break;
                    }
                    done = true;
                }
                else
                {
                    OnComandoRecebido("OSC_ConURC", a, null);
                    done = true;
                    ret = OscCommandResult.Ok;
                }
            });
            btService.AddHandler(ComandosBluetooth.OscConfig, handler);
            btService.AddHandler(ComandosBluetooth.OscError, handler);
            btService.EnviarComando(ComandosBluetooth.OscTelaMenos);

            while (!done && btService.BluetoothConectado)
                await Task.Delay(100);
            // Both handlers are removed whether the wait ended with a reply or with a dropped
            // link, so no later OscConfig reply reaches this call's closure.
            btService.RemoveHandler(ComandosBluetooth.OscConfig, handler);
            btService.RemoveHandler(ComandosBluetooth.OscError, handler);

            return (ret);
        }

        #endregion

    }
}
