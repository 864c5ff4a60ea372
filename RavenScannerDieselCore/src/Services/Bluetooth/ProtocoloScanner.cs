/*
 * Runs request/response exchanges with the scanner over BluetoothService and turns each text reply
 * into a result enum, with output values passed back through Result<T> wrappers. Each exchange
 * follows the same pattern: register a delegate for the command, send it, poll every 100 ms until
 * the delegate sets a local done flag or the Bluetooth link drops, remove the delegate, then let a
 * dropped link override the parsed result. Higher-level sequences chain these calls:
 * IniciaFirmwareSistema makes sure the system firmware is cached or installed and running,
 * SetarSistemaExAsync selects the system, and ConectarAsync connects to it. State shared with
 * other code lives on btService (SistemaConectado, ModoAtualizacao, CRCSistemaAtual) and in the
 * firewall flags of this class.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Raven.ScannerDiesel.Core;
using Raven.ScannerDiesel.Core.Kernel;
using Raven.ScannerDiesel.Core.Model;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.Services.Bluetooth;

namespace Raven.ScannerDiesel.Core.Services.Bluetooth
{
  /// <summary>
  /// Inherits AsyncLockObject, but only LicencaDataCheck takes its lock. Every other exchange can
  /// overlap another one, each with its own delegate and done flag.
  /// </summary>
  public class ProtocoloScanner : AsyncLockObject
  {
    private const int TimeOut = 5;
    private Aplicativo aplicativo;
    private BluetoothService btService;
    /// <summary>
    /// Backing fields for the two mode properties, whose setters raise the matching change events.
    /// </summary>
    private bool _modoDesbloqueioFirewall;
    private bool _modoLoginStellantis;

    public event EventHandler ModoDesbloqueiFirewallAlterado;

    public event EventHandler ModoLoginStellantisAlterado;

    /// <summary>
    /// The setter raises ModoDesbloqueiFirewallAlterado on every assignment, even when the value
    /// does not change, so ConectarAsync setting it to false always notifies subscribers.
    /// </summary>
    public bool ModoDesbloqueioFirewall
    {
      get => _modoDesbloqueioFirewall;
      set
      {
        _modoDesbloqueioFirewall = value;
        // The delegate is copied to a local first, so a subscriber removed between the null check
        // and the call cannot cause a null invocation.
        EventHandler modoDesbloqueiFirewallAlterado = ModoDesbloqueiFirewallAlterado;
        if (modoDesbloqueiFirewallAlterado == null)
          return;
        EventArgs empty = EventArgs.Empty;
        modoDesbloqueiFirewallAlterado(this, empty);
      }
    }

    /// <summary>
    /// Same pattern as ModoDesbloqueioFirewall. Nothing in this class assigns it, so changes and
    /// their events come from callers.
    /// </summary>
    public bool ModoLoginStellantis
    {
      get => _modoLoginStellantis;
      set
      {
        _modoLoginStellantis = value;
        EventHandler loginStellantisAlterado = ModoLoginStellantisAlterado;
        if (loginStellantisAlterado == null)
          return;
        EventArgs empty = EventArgs.Empty;
        loginStellantisAlterado(this, empty);
      }
    }

    /// <summary>
    /// Plain flags with no events. ConectarAsync clears both before each connection attempt.
    /// </summary>
    public bool PossuiFirewall { get; set; }

    public bool FirewallDesbloqueado { get; set; }

    private static readonly NLog.Logger logger = NLog.LogManager.GetLogger(typeof (ProtocoloScanner).FullName);

    /// <summary>
    /// Keeps the application object, used for debug and simulator modes, presenters and services,
    /// and the Bluetooth service that carries every command below.
    /// </summary>
    public ProtocoloScanner(Aplicativo aplicativo, BluetoothService service)
    {
      this.aplicativo = aplicativo;
      this.btService = service;
    }

    /// <summary>
    /// Returns ErroBT when the reply cannot be parsed or the link drops before or after it arrives.
    /// Otherwise versao.Value holds the parsed firmware version.
    /// </summary>
    public async Task<VersaoScannerResult> VersaoScannerAsync(Result<FirmwareVersion> versao)
    {
      // Written by the delegate on the receiving side and read by the polling loop below. This
      // flag is the only signal that a reply has been handled.
      bool done = false;
      VersaoScannerResult ret = VersaoScannerResult.Ok;

      // One delegate serves both the Versao reply and a ModoBootloader notice, and the command
      // argument tells them apart. A scanner in bootloader mode therefore still completes this
      // call.
      BluetoothService.BluetoothCommandDelegate handler = delegate(ComandosBluetooth c, string s, string a)
      {
        try
        {
          if(c == ComandosBluetooth.ModoBootloader)
          {
            // A scanner in bootloader mode reports no version text, so a fixed version value is
            // stored instead of parsing the arguments.
            versao.Value = new FirmwareVersion(0, 0, 0, 0, 0, 1);
          }
          else
          {
            versao.Value = FirmwareVersion.Parse(a);
          }
        }
        catch(Exception e)
        {
          ret = VersaoScannerResult.ErroBT;
          logger.Warn(e, "Erro ao decodificar versão do scanner");
        }
        done = true;
      };

      // The delegates are registered before the command is sent, so a reply that arrives at once
      // is not lost.
      btService.AddHandler(ComandosBluetooth.ModoBootloader, handler);
      btService.AddHandler(ComandosBluetooth.Versao, handler);

      btService.EnviarComando(ComandosBluetooth.Versao);

      // There is no timeout. The loop ends only on a reply or when BluetoothConectado turns false.
      while(!done && btService.BluetoothConectado)
      {
        await Task.Delay(100);
      }

      btService.RemoveHandler(ComandosBluetooth.ModoBootloader, handler);
      btService.RemoveHandler(ComandosBluetooth.Versao, handler);

      // A lost link wins over any result the delegate may have set.
      if(!btService.BluetoothConectado)
        ret = VersaoScannerResult.ErroBT;

      return ret;
    }

    /// <summary>
    /// Reply layout: characters 2–5 hold the serial as four hex digits and characters 6–7 hold the
    /// clone number as two hex digits. A short or non-hex reply throws inside the try and gives
    /// ErroBT.
    /// </summary>
    public async Task<ScannerIDResult> ScannerIDAsync(Result<string> Serial, Result<string> Clone)
    {
      bool done = false;
      ScannerIDResult ret = ScannerIDResult.Ok;

      BluetoothService.BluetoothCommandDelegate handler = delegate(ComandosBluetooth c, string s, string a)
      {
        try
        {
          // For a reply "xx04D21F", "04D2" becomes 1234 and is padded to "01234", and "1F" becomes
          // "31".
          Serial.Value = Convert.ToInt32(a.Substring(2, 4), 16).ToString("00000");
          Clone.Value = Convert.ToInt32(a.Substring(6, 2), 16).ToString();
        }
        catch(Exception e)
        {
          ret = ScannerIDResult.ErroBT;
          logger.Warn(e, "Erro ao verificar ID do scanner");
        }

        done = true;
      };

      btService.AddHandler(ComandosBluetooth.ScannerID, handler);

      btService.EnviarComando(ComandosBluetooth.ScannerID);

      while(!done && btService.BluetoothConectado)
      {
        await Task.Delay(100);
      }

      btService.RemoveHandler(ComandosBluetooth.ScannerID, handler);


      if(!btService.BluetoothConectado)
        ret = ScannerIDResult.ErroBT;

      return ret;
    }

    /// <summary>
    /// Fills BlocosLiberados with one Bloco per reply character, or returns ErroSistemaConectado
    /// when the scanner answers Erro_01.
    /// </summary>
    public async Task<VerificarBlocosLiberadosResult> VerificarBlocosLiberadosAsync(Result<IList<Bloco>> BlocosLiberados)
    {
      bool done = false;
      VerificarBlocosLiberadosResult ret = VerificarBlocosLiberadosResult.Ok;

      BluetoothService.BluetoothCommandDelegate handler = delegate(ComandosBluetooth cmd, string s, string args)
      {
        if(args == "Erro_01")
        {
          ret = VerificarBlocosLiberadosResult.ErroSistemaConectado;
        }
        else
        {
          // A new list is created for each reply, so earlier contents of BlocosLiberados are
          // dropped.
          var blocos = BlocosLiberados.Value = new List<Bloco>();
          foreach(char charArg in args)
          {
            // Blocks are numbered from 1 in reply order, and only an 'L' marks a block as
            // released. "LBL" gives block 1 true, block 2 false and block 3 true.
            blocos.Add(new Bloco(blocos.Count + 1, charArg == 'L'));
            // At most 20 blocks are kept, and any characters past the twentieth are ignored.
            if (blocos.Count >= 20)
              break;
          }
        }
        done = true;
      };

      btService.AddHandler(ComandosBluetooth.BlocoVerificar, handler);

      btService.EnviarComando(ComandosBluetooth.BlocoVerificar);

      while(!done && btService.BluetoothConectado)
      {
        await Task.Delay(100);
      }

      btService.RemoveHandler(ComandosBluetooth.BlocoVerificar, handler);

      // Here a lost link is reported as Desconectou rather than as a Bluetooth error.
      if(!btService.BluetoothConectado)
        ret = VerificarBlocosLiberadosResult.Desconectou;

      return ret;
    }

    /// <summary>
    /// Starts as ErroBT, so a reply not in the switch, or no reply at all, is reported as a
    /// Bluetooth error.
    /// </summary>
    public async Task<SetarSistemaResult> SetarSistemaAsync(string CodigoSistema)
    {
      bool done = false;
      SetarSistemaResult ret = SetarSistemaResult.ErroBT;

      BluetoothService.BluetoothCommandDelegate handler = delegate(ComandosBluetooth c, string s, string a)
      {
        switch(a)
        {
          case "OK":       ret = SetarSistemaResult.Ok; break;
          case "Erro_01":  ret = SetarSistemaResult.ErroSistemaConectado; break;
          case "Erro_02":  ret = SetarSistemaResult.ErroSistemaInexistente; break;
          case "Erro_03":  ret = SetarSistemaResult.ErroSistemaNaoLiberado; break;
          case "Erro_04":  ret = SetarSistemaResult.ErroDefeitoInterno; break;
          case "Erro_05":  ret = SetarSistemaResult.ErroVersaoHardwareIncompativel; break;
          case "Erro_06":  ret = SetarSistemaResult.ErroSincronizacao; break;
          case "Erro_07":  ret = SetarSistemaResult.ErroBloqueado; break;
        }

        done = true;
      };

      btService.AddHandler(ComandosBluetooth.SistemaSet, handler);

      // The system code is sent as the command argument without any conversion.
      btService.EnviarComando(ComandosBluetooth.SistemaSet, CodigoSistema);

      while(!done && btService.BluetoothConectado)
      {
        await Task.Delay(100);
      }

      btService.RemoveHandler(ComandosBluetooth.SistemaSet, handler);

      if(!btService.BluetoothConectado)
        ret = SetarSistemaResult.ErroBT;

      return ret;
    }

    /// <summary>
    /// Retries SetarSistemaAsync only when the scanner says a system is already connected: it
    /// disconnects that system first and then tries again. Every other result is logged and
    /// returned. There is no retry limit, so the loop runs for as long as the scanner keeps
    /// answering ErroSistemaConectado and Desconectar does not fail.
    /// </summary>
    public async Task<SetarSistemaResult> SetarSistemaExAsync(string CodigoSistema)
    {
      while(true)
      {
        logger.Debug("Setando o sistema");
        // The call goes through btService.Protocolo, not this instance, so it reaches whichever
        // ProtocoloScanner the service exposes.
        var ret = await this.btService.Protocolo.SetarSistemaAsync(CodigoSistema);
        switch (ret)
        {
          case SetarSistemaResult.ErroBT:
          case SetarSistemaResult.ErroSistemaInexistente:
          case SetarSistemaResult.ErroSistemaNaoLiberado:
          case SetarSistemaResult.ErroDefeitoInterno:
            {
              logger.Debug("Erro ao setar o sistema");
              return ret;
            }
          case SetarSistemaResult.Ok:
            logger.Debug("Sistema setado");
            return ret;
          case SetarSistemaResult.ErroVersaoHardwareIncompativel:
            logger.Debug("Hardware incompativel");
            return ret;
          case SetarSistemaResult.ErroSincronizacao:
            logger.Debug("Requer sincronização");
            return ret;
          case SetarSistemaResult.ErroBloqueado:
            logger.Debug("Licença expirada");
            return ret;
          case SetarSistemaResult.ErroSistemaConectado:
            logger.Info("O sistema já estava conectado, desconectando");
            var descRet = await this.btService.Protocolo.DesconectarAsync();
            // Only a Bluetooth failure during the disconnect stops the loop. Any other disconnect
            // result falls through to the break and the system is set again.
            if (descRet == DesconectarResult.ErroBT)
            {
              logger.Debug("Erro ao desconectar o sistema");
              return SetarSistemaResult.ErroBT;
            }
            break;
        }
      }
    }

    public ConectarResult ParseConectarCommand(string a, Result<FuncoesSuportadas> funcoes)
    {
      // Success replies look like "OK_abcde", where each character turns on one function when it
      // is '1'. "OK_10100" adds Leitura and Atuador. The flags are ORed into funcoes.Value,
      // so bits set earlier are kept. Fewer than five flag characters make the indexing throw.
      // "Erro_01" to "Erro_05" map to specific results, and anything else gives ErroBT.
      string[] args = a.Split('_');
      if (args[0] == "OK")
      {
        funcoes.Value |= (args[1][0] == '1' ? FuncoesSuportadas.Leitura : 0);
        funcoes.Value |= (args[1][1] == '1' ? FuncoesSuportadas.CodigoECU : 0);
        funcoes.Value |= (args[1][2] == '1' ? FuncoesSuportadas.Atuador : 0);
        funcoes.Value |= (args[1][3] == '1' ? FuncoesSuportadas.Avancado : 0);
        funcoes.Value |= (args[1][4] == '1' ? FuncoesSuportadas.Falha : 0);
        return ConectarResult.Ok;
      }
      else if (args[0] == "Erro")
      {
        switch (args[1])
        {
          case "01":
            return ConectarResult.ErroSistemaNaoCarregado;
          case "02":
            return ConectarResult.ErroJaConectado;
          case "03":
            return ConectarResult.ErroFalhaConectar;
          case "04":
            return ConectarResult.ErroCanalEmCurto;
          case "05":
            return ConectarResult.ErroIgnicaoDesligada;
        }
      }
      return ConectarResult.ErroBT;
    }


    /// <summary>
    /// Clears the firewall flags, then sends Conectar and waits for a reply that
    /// ParseConectarCommand decodes. On success funcoes gains the reported function flags and the
    /// service is marked as system-connected.
    /// </summary>
    public async Task<ConectarResult> ConectarAsync(Result<FuncoesSuportadas> funcoes)
    {
      ModoDesbloqueioFirewall = false;
      PossuiFirewall = false;
      FirewallDesbloqueado = false;
      bool done = false;
      ConectarResult ret = ConectarResult.ErroBT;
      // The FirewallHandler wraps the whole exchange and is disposed only after the Conectar
      // delegate has been removed.
      using(var firewall = new FirewallHandler(btService))
      {
        BluetoothService.BluetoothCommandDelegate handler = delegate(ComandosBluetooth c, string s, string a)
        {
          // While the firewall handler reports ModoFirewall, Conectar replies are ignored and do
          // not end the wait. Only a reply that arrives outside that mode completes the call.
          if (firewall.ModoFirewall)
          {
            return;
          }

          ret = this.ParseConectarCommand(a, funcoes);
          if (ret == ConectarResult.Ok)
          {
            // SistemaConectado is set only on Ok. A failed connect leaves whatever value the
            // service already had.
            this.btService.SistemaConectado = true;
          }
          done = true;
        };

        btService.AddHandler(ComandosBluetooth.Conectar, handler);

        btService.EnviarComando(ComandosBluetooth.Conectar);

        while(!done && btService.BluetoothConectado)
        {
          await Task.Delay(100);
        }

        btService.RemoveHandler(ComandosBluetooth.Conectar, handler);

      }

      if (!btService.BluetoothConectado)
        ret = ConectarResult.ErroBT;

      return ret;
    }

    /// <summary>
    /// Any Desconectar reply counts as success. Text other than "OK" is only logged as a warning.
    /// </summary>
    public async Task<DesconectarResult> DesconectarAsync()
    {
      bool done = false;
      DesconectarResult ret = DesconectarResult.ErroBT;

      BluetoothService.BluetoothCommandDelegate handler = delegate(ComandosBluetooth c, string s, string a)
      {
        ret = DesconectarResult.Ok;
        done = true;
        if (a != "OK")
        {
          logger.Warn("Resposta não esperada para comando Conectar. Resposta recebida: '{0}', resposta esperada: 'OK'", a);
        }
      };

      btService.AddHandler(ComandosBluetooth.Desconectar, handler);

      btService.EnviarComando(ComandosBluetooth.Desconectar);

      while(!done && btService.BluetoothConectado)
      {
        await Task.Delay(100);
      }

      btService.RemoveHandler(ComandosBluetooth.Desconectar, handler);

      if(!btService.BluetoothConectado)
        ret = DesconectarResult.ErroBT;

      return ret;
    }

    /// <summary>
    /// Reply layout: a hex count, then that many "index#value" entries, all separated by '~'. The
    /// index is hex and the value is kept as text. Erro_01 and Erro_02 map to their own results.
    /// </summary>
    public async Task<ListarCodigoECUResult> ListarCodigoECUAsync(Result<List<DadosECU>> dados)
    {
      bool done = false;
      ListarCodigoECUResult ret = ListarCodigoECUResult.ErroBT;

      BluetoothService.BluetoothCommandDelegate handler = delegate(ComandosBluetooth c, string s, string a)
      {
        switch(a)
        {
          case "Erro_01":
          {
            ret = ListarCodigoECUResult.ErroNaoConectado;
            break;
          }

          case "Erro_02":
          {
            ret = ListarCodigoECUResult.ErroKernelOcupado;
            break;
          }

          default:
          {
            try
            {
              // The list is replaced before parsing, so when a later entry fails, dados.Value
              // keeps the entries already added.
              var codigos = dados.Value = new List<DadosECU>();
              string[] entrada = a.Split('~');
              int qtde = Convert.ToInt32(entrada[0], 16);

              // The count must match the number of split parts. "02~0A#x~0B#y~" splits into four
              // parts, and 4 == 2 + 2 holds, so the trailing separator is required. A reply
              // without it gives ErroBT.
              if (entrada.Length == qtde + 2)
              {
                for (int qt = 0; qt < qtde; qt++)
                {
                  var itemEntrada = entrada[qt + 1];
                  // An entry without '#' yields -1 here, so the Substring below throws and the
                  // catch turns the reply into ErroBT.
                  var idxIgual = itemEntrada.IndexOf('#');
                  var itemStrIndex = itemEntrada.Substring(0, idxIgual);
                  var itemStrValue = itemEntrada.Substring(idxIgual + 1, itemEntrada.Length -(idxIgual + 1));
                  codigos.Add(new DadosECU(Convert.ToInt32(itemStrIndex, 16), itemStrValue));
                }

                ret = ListarCodigoECUResult.Ok;
              }
              else
              {
                ret = ListarCodigoECUResult.ErroBT;
              }
            }
            catch(Exception e)
            {
              logger.Warn(e, "Ocorreu um erro inesperado");
              ret = ListarCodigoECUResult.ErroBT;
            }

            break;
          }
        }

        done = true;
      };

      btService.AddHandler(ComandosBluetooth.ListarCodECU, handler);

      btService.EnviarComando(ComandosBluetooth.ListarCodECU);

      while(!done && btService.BluetoothConectado)
      {
        await Task.Delay(100);
      }

      btService.RemoveHandler(ComandosBluetooth.ListarCodECU, handler);

      // The wait does not check SistemaConectado, but the result does: with the link up and the
      // system marked disconnected, the call returns Desconectou whatever the reply was.
      if(!btService.BluetoothConectado)
        ret = ListarCodigoECUResult.ErroBT;
      else if(!btService.SistemaConectado)
        ret = ListarCodigoECUResult.Desconectou;

      return ret;
    }

    /// <summary>
    /// Restores a working session. Outside debug mode it starts the system firmware, then it
    /// selects the system and connects, and it returns true only when every step succeeds.
    /// </summary>
    public async Task<bool> ReconectarAsync(Raven.ScannerDiesel.Dados.Sistema sistema)
    {
      // Debug mode skips the firmware check and cache load entirely.
      if(!aplicativo.DebugMode)
      {
        if(await this.IniciaFirmwareSistema(sistema) != IniciaFirmwareSistemaResult.Ok)
        {
          return false;
        }
      }

      var codigoSistema = Raven.ScannerDiesel.Core.Kernel.Dados.Instance.GetCodigoSistema(sistema.NomeEnum);

      // The override applies only when the system is the very same object as the first system of
      // the debug model. The check compares references, so an equal but separate object does not
      // qualify.
      if(aplicativo.DebugMode && ReferenceEquals(aplicativo.GetPresenter<Raven.ScannerDiesel.Core.Presenter.SelecionarMontadoraPresenter>().ModeloDebug.Sistemas[0], sistema))
      {
        var sistemaDebug = aplicativo.GetPresenter<Raven.ScannerDiesel.Core.Presenter.Conectar.ConectarPresenter>().SistemaDebugSelecionado;
        if(sistemaDebug != null)
        {
          codigoSistema = sistemaDebug.Codigo;
        }
      }

      if(await this.SetarSistemaExAsync(codigoSistema) == SetarSistemaResult.Ok)
      {
        // The supported-function flags are collected into a throwaway Result and discarded.
        if(await this.ConectarAsync(new Result<FuncoesSuportadas>()) == ConectarResult.Ok)
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Makes sure the scanner runs this system's firmware. It stops a running system app, tries to
    /// load the firmware from the scanner cache, installs it if it is not cached, then executes it.
    /// Legacy hardware and simulator mode skip all of this and return Ok.
    /// </summary>
    public async Task<IniciaFirmwareSistemaResult> IniciaFirmwareSistema(Raven.ScannerDiesel.Dados.Sistema sistema)
    {
      if(!FirmwareVersion.HardwareLegado && !aplicativo.ModoSimulador)
      {
        try
        {
          // Update mode stays on for the whole sequence and the finally block always turns it off,
          // including on early returns.
          btService.ModoAtualizacao = true;

          PingResult res = await this.PingAsync();
          // When a system app is already running, it must be interrupted before the cache can be
          // loaded.
          if(res == PingResult.Sistema)
          {
            await this.ArquivoInterromper();
          }

          var codigoSistema = Raven.ScannerDiesel.Core.Kernel.Dados.Instance.GetCodigoSistema(sistema.NomeEnum);

          var repetir = true;
          var tentativas = 0;
          var atualizarFirmwareSistema = false;
          
          // The expected CRC is stored on the service as an integer parsed from the hex text of
          // sistema.CRCFirmware. Text that is not hex throws here.
          btService.CRCSistemaAtual = Convert.ToInt32(sistema.CRCFirmware, 16);
          while(repetir)
          {
            repetir = false;

            var resultadoCarregarFwSistema = await btService.Protocolo.ArquivoCacheLoad(codigoSistema, sistema.CRCFirmware, sistema.TamanhoFirmware);
            switch(resultadoCarregarFwSistema)
            {
              case ArquivoCacheLoadResult.Ok:
              {
                atualizarFirmwareSistema = false;
                break;
              }

              case ArquivoCacheLoadResult.NaoPresenteNoCache:
              {
                  atualizarFirmwareSistema = true;
                  break;
              }

              case ArquivoCacheLoadResult.ErroInterno:
              {
                // The post-increment allows three retries: tentativas goes 0, 1, 2 and retries
                // each time, so the fourth ErroInterno returns ErroBT. Four cache load attempts at
                // most.
                if(tentativas++ < 3)
                {
                  repetir = true;
                  logger.Warn("Falhou em carregar o Firmware do Cache");
                  await Task.Delay(100);
                }
                else
                {
                  return IniciaFirmwareSistemaResult.ErroBT;
                }

                break;
              }

              // These results end the sequence at once with no retry.
              case ArquivoCacheLoadResult.ErroBT:
              case ArquivoCacheLoadResult.ErroScannerBloqueado:
              case ArquivoCacheLoadResult.ErroArquivoInconsistente:
              {
                return IniciaFirmwareSistemaResult.ErroBT;
              }
            }
          }

          if(atualizarFirmwareSistema)
          {
            // An install failure is reported as ErroExecutarSistema.
            if(!await this.InstalarFirmwareSistema(sistema))
            {
              return IniciaFirmwareSistemaResult.ErroExecutarSistema;
            }
          }

          // An execute failure is reported as ErroInstalandoFirmware. The system code is looked up
          // again here instead of reusing codigoSistema.
          if(!await btService.Protocolo.ArquivoExecutar(Raven.ScannerDiesel.Core.Kernel.Dados.Instance.GetCodigoSistema(sistema.NomeEnum)))
          {
            return IniciaFirmwareSistemaResult.ErroInstalandoFirmware;
          }
        }
        finally
        {
          btService.ModoAtualizacao = false;
        }
      }

      return IniciaFirmwareSistemaResult.Ok;
    }
    
    /// <summary>
    /// Streams the firmware resource to the scanner in 4080-byte blocks, paced by the scanner's
    /// replies. Returns false when the resource is missing or its size differs from
    /// TamanhoFirmware, or when the scanner answers with one of the listed errors.
    /// </summary>
    async Task<bool> InstalarFirmwareSistema(Raven.ScannerDiesel.Dados.Sistema sistema)
    {
      logger.Debug("Iniciando instalação do Firmware do Sistema");

      BluetoothService bt = aplicativo.GetService<BluetoothService>();
      ResourcesService resourcesService = aplicativo.GetService<ResourcesService>();

      Stream firmwareStream = resourcesService.GetResourceStream("Firmware\\" + sistema.NomeEnum);
      // The size check compares the stream length with sistema.TamanhoFirmware, the same size that
      // is sent in the update header below.
      if(firmwareStream == null || sistema.TamanhoFirmware != firmwareStream.Length)
      {
        logger.Error("Firmware {0} não encontrado nos arquivos de expansão", sistema.NomeEnum);
        return false;
      }

      // The block size here must match the 4080 used by EnviaDados.
      byte[] buffer = new byte[4080];

      object syncUpdate = new object();
      string retorno = null;
      // The delegate only stores the latest reply under the lock. The polling loop below acts on
      // it, so a second reply that arrives before the loop reads the first one replaces it.
      BluetoothService.BluetoothCommandDelegate handler = delegate(ComandosBluetooth c, string s, string a)
      {
        lock(syncUpdate)
        {
          retorno = a;
        }
      };

      try
      {
        var stopWatcher = new Stopwatch();
        stopWatcher.Start();

        bt.AddHandler(ComandosBluetooth.ArquivoUpdate, handler);
        var camiData = Raven.ScannerDiesel.Core.Kernel.Dados.Instance.GetCodigoSistema(sistema.NomeEnum);
        // The header is the system code, then the CRC text, then the size formatted by
        // ToHexString(8), sent as a single argument.
        bt.EnviarComando(ComandosBluetooth.ArquivoUpdate, camiData + sistema.CRCFirmware + sistema.TamanhoFirmware.ToHexString(8));

        bool finalizado = false;
        bool erro = false;

        while(!finalizado && bt.BluetoothConectado)
        {
          Monitor.Enter(syncUpdate);
          try
          {
            // "WBL" asks for one block and "W10BL" asks for ten. "OK" ends the install
            // successfully, Erro_02 to Erro_05 end it as failed, and any other reply (or none)
            // just keeps the loop polling.
            switch(retorno)
            {
              case "WBL":
              {
                await EnviaDados(bt, firmwareStream, buffer, 1, 1);
                break;
              }

              case "W10BL":
              {
                await EnviaDados(bt, firmwareStream, buffer, 10, 1);
                break;
              }

              case "OK":
              {
                finalizado = true;
                logger.Debug("Firmware instalado com sucesso");

                break;
              }

              case "Erro_02":
              case "Erro_03":
              case "Erro_04":
              case "Erro_05":
              {
                erro = true;
                finalizado = true;
                break;
              }
            }

            // The stored reply is cleared after each check, so each block request is served only
            // once.
            retorno = null;
          }
          finally
          {
            Monitor.Exit(syncUpdate);
          }

          // Polls roughly every millisecond, much faster than the 100 ms used by the single-reply
          // commands, because blocks are requested continuously.
          await Task.Delay(1);
        }

        firmwareStream.Dispose();

        stopWatcher.Stop();
        logger.Info(stopWatcher.Elapsed.ToString());

        // Ending the loop because the link dropped also returns true. Only the listed error
        // replies give false.
        return !erro;
      }
      finally
      {
        // The delegate is removed even when sending throws.
        bt.RemoveHandler(ComandosBluetooth.ArquivoUpdate, handler);
      }
    }

    /// <summary>
    /// Sends up to numBlocks blocks of 4080 bytes, waiting delay milliseconds between them, and
    /// stops early if the link drops.
    /// </summary>
    async Task EnviaDados(BluetoothService bt, Stream ms, byte[] buffer, int numBlocos, int delay)
    {
      for(int i = 0; i < numBlocos && bt.BluetoothConectado; i++)
      {
        int lidos = 0, n;
        // Read may return fewer bytes than asked, so it is repeated until the buffer is full or
        // the stream ends. A 10000-byte file yields reads of 4080, 4080 and 1840 bytes.
        while (lidos < 4080 && (n = ms.Read(buffer, lidos, 4080 - lidos)) > 0)
          lidos += n;
        // The whole 4080-byte buffer is passed on every time. After a short final read, the bytes
        // past lidos still hold data from the previous block.
        bt.EnviarComandoUpdate(buffer);

        await Task.Delay(delay);
      }
    }

    /// <summary>
    /// Same list format as ListarCodigoECUAsync: a hex count, then the entries, with the count plus
    /// two parts required. Each entry is handed to Falha.Parse, and any exception gives ErroBT.
    /// </summary>
    public async Task<ListarFalhasResult> ListarFalhasAsync(Result<List<Falha>> falhas)
    {
      bool done = false;
      ListarFalhasResult ret = ListarFalhasResult.ErroBT;

      BluetoothService.BluetoothCommandDelegate handler = delegate(ComandosBluetooth c, string s, string a)
      {
        switch(a)
        {
          case "Erro_01":
          {
            ret = ListarFalhasResult.ErroNaoConectado;
            break;
          }

          case "Erro_02":
          {
            ret = ListarFalhasResult.ErroKernelOcupado;
            break;
          }

          default:
          {
            try
            {
              var listaFalhas = falhas.Value = new List<Falha>();
              string[] entrada = a.Split('~');
              int qtde = Convert.ToInt32(entrada[0], 16);

              if(entrada.Length == qtde + 2)
              {
                for(int qt = 0; qt < qtde; qt++)
                {
                  var itemEntrada = entrada[qt + 1];
                  listaFalhas.Add(Falha.Parse(itemEntrada));
                }

                ret = ListarFalhasResult.Ok;
              }
              else
              {
                ret = ListarFalhasResult.ErroBT;
              }
            }
            catch(Exception e)
            {
              logger.Warn(e, "Ocorreu um erro inesperado");
              ret = ListarFalhasResult.ErroBT;
            }

            break;
          }
        }

        done = true;
      };

      btService.AddHandler(ComandosBluetooth.ListarFalhas, handler);

      btService.EnviarComando(ComandosBluetooth.ListarFalhas);

      // This wait also stops when the system disconnects, and the checks below then report
      // Desconectou.
      while(!done && btService.BluetoothConectado && btService.SistemaConectado)
      {
        await Task.Delay(100);
      }

      btService.RemoveHandler(ComandosBluetooth.ListarFalhas, handler);

      // A lost link is checked before a lost system, so when both are down the result is ErroBT.
      if(!btService.BluetoothConectado)
        ret = ListarFalhasResult.ErroBT;
      else if(!btService.SistemaConectado)
        ret = ListarFalhasResult.Desconectou;

      return ret;
    }

    /// <summary>
    /// Sends CfgLeituraAll with argument "00". A reply outside the three mapped ones leaves ErroBT.
    /// </summary>
    public async Task<CfgLeituraAllResult> DesativarTodasLeiturasAsync()
    {
      bool done = false;
      CfgLeituraAllResult ret = CfgLeituraAllResult.ErroBT;

      BluetoothService.BluetoothCommandDelegate handler = delegate(ComandosBluetooth c, string s, string a)
      {
        switch(a)
        {
          case "OK":      ret = CfgLeituraAllResult.Ok; break;
          case "Erro_01": ret = CfgLeituraAllResult.ErroNaoConectado; break;
          case "Erro_02": ret = CfgLeituraAllResult.ErroKernelOcupado; break;
        }

        done = true;
      };

      btService.AddHandler(ComandosBluetooth.CfgLeituraAll, handler);

      btService.EnviarComando(ComandosBluetooth.CfgLeituraAll, "00");

      while(!done && btService.BluetoothConectado && btService.SistemaConectado)
      {
        await Task.Delay(100);
      }

      btService.RemoveHandler(ComandosBluetooth.CfgLeituraAll, handler);

      if(!btService.BluetoothConectado)
        ret = CfgLeituraAllResult.ErroBT;
      else if(!btService.SistemaConectado)
        ret = CfgLeituraAllResult.Desconectou;

      return ret;
    }

    /// <summary>
    /// Sends identifier 0 with Ativar false and discards the result.
    /// </summary>
    public async Task DesativarAtuadorAsync()
    {
      await UsarAtuadorAsync(0, false);
    }

    public async Task<UsarAtuadorResult> UsarAtuadorAsync(int Identificador, bool Ativar)
    {
      bool done = false;
      UsarAtuadorResult ret = UsarAtuadorResult.ErroBT;

      BluetoothService.BluetoothCommandDelegate handler = delegate(ComandosBluetooth c, string s, string a)
      {
        switch(a)
        {
          case "OK":           ret = UsarAtuadorResult.Ok; break;
          case "Erro_01":      ret = UsarAtuadorResult.ErroNaoConectado; break;
          case "Erro_02":      ret = UsarAtuadorResult.ErroKernelOcupado; break;
          case "Erro_03":      ret = UsarAtuadorResult.ErroAtuadorInexistente; break;
        }

        done = true;
      };

      btService.AddHandler(ComandosBluetooth.CfgAtuador, handler);

      // The argument is the identifier from ToHexString(4) followed by "01" to switch it on or
      // "00" to switch it off.
      btService.EnviarComando(ComandosBluetooth.CfgAtuador, Identificador.ToHexString(4) + (Ativar ? "01" : "00"));

      while(!done && btService.BluetoothConectado && btService.SistemaConectado)
      {
        await Task.Delay(100);
      }

      btService.RemoveHandler(ComandosBluetooth.CfgAtuador, handler);

      if(!btService.BluetoothConectado)
        ret = UsarAtuadorResult.ErroBT;
      else if(!btService.SistemaConectado)
        ret = UsarAtuadorResult.Desconectou;

      return ret;
    }

    /// <summary>
    /// Unlike most calls here, an unknown reply sets ErroBT explicitly through the default case.
    /// </summary>
    public async Task<ExcluirFalhasResult> ExcluirFalhasAsync()
    {
      bool done = false;
      ExcluirFalhasResult ret = ExcluirFalhasResult.ErroBT;

      BluetoothService.BluetoothCommandDelegate handler = delegate(ComandosBluetooth c, string s, string a)
      {
        switch(a)
        {
          case "OK":      ret = ExcluirFalhasResult.Ok; break;
          case "Erro_01": ret = ExcluirFalhasResult.ErroNaoConectado; break;
          case "Erro_02": ret = ExcluirFalhasResult.ErroKernelOcupado; break;
          case "Erro_03": ret = ExcluirFalhasResult.ErroAoExcluir; break;
          default:        ret = ExcluirFalhasResult.ErroBT; break;
        }

        done = true;
      };

      btService.AddHandler(ComandosBluetooth.Erase, handler);

      btService.EnviarComando(ComandosBluetooth.Erase);

      while(!done && btService.BluetoothConectado && btService.SistemaConectado)
      {
        await Task.Delay(100);
      }

      btService.RemoveHandler(ComandosBluetooth.Erase, handler);

      if(!btService.BluetoothConectado)
        ret = ExcluirFalhasResult.ErroBT;
      else if(!btService.SistemaConectado)
        ret = ExcluirFalhasResult.Desconectou;

      return ret;
    }

    /// <summary>
    /// Parses readings with Leitura.Parse after the same count check as the other list commands.
    /// Readings whose identifier has already appeared are left out of Leituras, and their
    /// identifiers are collected once each in IdsRepetidos.
    /// </summary>
    public async Task<ListarLeiturasResult> ListarLeiturasAsync(Result<List<Leitura>> Leituras, Result<List<int>> IdsRepetidos)
    {
      bool done = false;
      ListarLeiturasResult ret = ListarLeiturasResult.ErroBT;

      BluetoothService.BluetoothCommandDelegate handler = delegate(ComandosBluetooth c, string s, string a)
      {
        switch(a)
        {
          case "Erro_01":
          {
            ret = ListarLeiturasResult.ErroSistemaNaoConectado;
            break;
          }

          case "Erro_02":
          {
            ret = ListarLeiturasResult.ErroKernelOcupado;
            break;
          }

          default:
          {
            try
            {
              string[] entrada = a.Split('~');
              int qtde = Convert.ToInt32(entrada[0], 16);

              if(entrada.Length == qtde + 2)
              {
                // Both output lists are created only after the count check passes, so a malformed
                // reply leaves the caller's earlier values untouched.
                var lista = Leituras.Value = new List<Leitura>();
                var repetidos = IdsRepetidos.Value = new List<int>();
                for(int qt = 0; qt < qtde; qt++)
                {
                  var itemEntrada = entrada[qt + 1];
                  Leitura dados = Leitura.Parse(itemEntrada);
                  // Index is taken from the kept list's size before the add, so kept readings are
                  // numbered 0, 1, 2 without gaps even when duplicates are skipped.
                  dados.Index = lista.Count;

                  // Duplicates are never added, so at most one match exists and SingleOrDefault
                  // cannot throw for more than one element.
                  if(lista.Where(l => l.Identificador == dados.Identificador).SingleOrDefault() == null)
                  {
                    lista.Add(dados);
                  }
                  else
                  {
                    if(!repetidos.Contains(dados.Identificador))
                    {
                      repetidos.Add(dados.Identificador);
                    }

                    logger.Warn("Leitura duplicada: {0}", dados.Identificador);
                  }
                }

                ret = ListarLeiturasResult.Ok;
              }
              else
              {
                ret = ListarLeiturasResult.ErroBT;
              }
            }
            catch(Exception e)
            {
              logger.Warn(e, "Ocorreu um erro inesperado");
              ret = ListarLeiturasResult.ErroBT;
            }

            break;
          }
        }

        done = true;
      };

      btService.AddHandler(ComandosBluetooth.ListarLeituras, handler);

      btService.EnviarComando(ComandosBluetooth.ListarLeituras);

      while(!done && btService.BluetoothConectado && btService.SistemaConectado)
      {
        await Task.Delay(100);
      }

      btService.RemoveHandler(ComandosBluetooth.ListarLeituras, handler);

      if(!btService.BluetoothConectado)
        ret = ListarLeiturasResult.ErroBT;
      else if(!btService.SistemaConectado)
        ret = ListarLeiturasResult.Desconectou;

      return ret;
    }

    public async Task<CfgLeituraResult> CfgLeituraAsync(int Identificador, bool Ativar, bool UmaLeitura)
    {
      bool done = false;
      CfgLeituraResult ret = CfgLeituraResult.ErroBT;

      BluetoothService.BluetoothCommandDelegate handler = delegate(ComandosBluetooth c, string s, string a)
      {
        switch(a)
        {
          case "OK":      ret = CfgLeituraResult.Ok; break;
          case "Erro_01": ret = CfgLeituraResult.ErroNaoConectado; break;
          case "Erro_02": ret = CfgLeituraResult.ErroKernelOcupado; break;
          case "Erro_03": ret = CfgLeituraResult.ErroLeituraInexistente; break;
        }

        done = true;
      };

      btService.AddHandler(ComandosBluetooth.CfgLeitura, handler);

      // The mode suffix is "00" to switch off, "01" for continuous reading and "02" for a single
      // reading. UmaLeitura only matters when Ativar is true.
      btService.EnviarComando(ComandosBluetooth.CfgLeitura, Identificador.ToHexString(4) + (Ativar ? (UmaLeitura ? "02": "01") : "00"));

      while(!done && btService.BluetoothConectado && btService.SistemaConectado)
      {
        await Task.Delay(100);
      }

      btService.RemoveHandler(ComandosBluetooth.CfgLeitura, handler);

      if(!btService.BluetoothConectado)
        ret = CfgLeituraResult.ErroBT;
      else if(!btService.SistemaConectado)
        ret = CfgLeituraResult.Desconectou;

      return ret;
    }

    /// <summary>
    /// No length check is made against the count here. Each entry is four hex digits of identifier
    /// followed by two hex digits of ModoAtuador, and a missing or short entry throws and gives
    /// ErroBT.
    /// </summary>
    public async Task<ListarAtuadoresResult> ListarAtuadoresAsync(Result<List<Atuador>> atuadores)
    {
      bool done = false;
      ListarAtuadoresResult ret = ListarAtuadoresResult.ErroBT;

      BluetoothService.BluetoothCommandDelegate handler = delegate(ComandosBluetooth c, string s, string a)
      {
        switch(a)
        {
          case "Erro_01":
          {
            ret = ListarAtuadoresResult.ErroNaoConectado;
            break;
          }

          case "Erro_02":
          {
            ret = ListarAtuadoresResult.ErroKernelOcupado;
            break;
          }

          default:
          {
            try
            {
              string[] entrada = a.Split('~');
              var listaAtuadores = atuadores.Value = new List<Atuador>();
              int qtde = Convert.ToInt32(entrada[0], 16);

              for(int qt = 0; qt < qtde; qt++)
              {
                // For an entry "001A02", the identifier is 0x001A = 26 and the mode value is 2.
                listaAtuadores.Add(new Atuador(Convert.ToInt32(entrada[qt+1].Substring(0, 4), 16), (ModoAtuador)Convert.ToInt32(entrada[qt+1].Substring(4, 2), 16)));
              }

              ret = ListarAtuadoresResult.Ok;
            }
            catch(Exception e)
            {
              logger.Warn(e, "Ocorreu um erro inesperado");
              ret = ListarAtuadoresResult.ErroBT;
            }

            break;
          }
        }

        done = true;
      };

      btService.AddHandler(ComandosBluetooth.ListarAtuadores, handler);

      btService.EnviarComando(ComandosBluetooth.ListarAtuadores);

      while(!done && btService.BluetoothConectado && btService.SistemaConectado)
      {
        await Task.Delay(100);
      }

      btService.RemoveHandler(ComandosBluetooth.ListarAtuadores, handler);

      if(!btService.BluetoothConectado)
        ret = ListarAtuadoresResult.ErroBT;
      else if(!btService.SistemaConectado)
        ret = ListarAtuadoresResult.Desconectou;

      return ret;
    }

    /// <summary>
    /// Each reply is mapped through the switch, and its default gives ErroBT, so the initial Ok
    /// only stands when the loop ends with no reply while the link is still up.
    /// </summary>
    public async Task<LiberarBlocoResult> LiberarBlocoAsync(string codigo)
    {
      bool done = false;
      LiberarBlocoResult ret = LiberarBlocoResult.Ok;

      BluetoothService.BluetoothCommandDelegate handler = delegate(ComandosBluetooth c, string s, string a)
      {
        switch(a)
        {
          case "OK":      ret = LiberarBlocoResult.Ok; break;
          case "Erro_01": ret = LiberarBlocoResult.ErroConectado; break;
          case "Erro_02": ret = LiberarBlocoResult.ErroCodigoInvalido; break;
          case "Erro_03": ret = LiberarBlocoResult.ErroJaLiberado; break;
          default:        ret = LiberarBlocoResult.ErroBT; break;
        }

        done = true;
      };
      
      btService.AddHandler(ComandosBluetooth.BlocoLiberar, handler);

      btService.EnviarComando(ComandosBluetooth.BlocoLiberar, codigo);

      while(!done && btService.BluetoothConectado)
      {
        await Task.Delay(100);
      }

      btService.RemoveHandler(ComandosBluetooth.BlocoLiberar, handler);

      if(!btService.BluetoothConectado)
        ret = LiberarBlocoResult.ErroBT;

      return ret;
    }

    /// <summary>
    /// Asks the scanner for a 4-byte challenge, which IniciaModoBootloaderAsync mixes into the key
    /// and packet it sends. There is no disconnect override, so a lost link leaves ErroBT.
    /// </summary>
    public async Task<BootloaderStartResult> BootloaderStartAsync(Result<byte[]> codigo)
    {
      bool done = false;
      BootloaderStartResult ret = BootloaderStartResult.ErroBT;

      BluetoothService.BluetoothCommandDelegate handler = delegate(ComandosBluetooth c, string s, string a)
      {
        if(a != null)
        {
          // Only an exactly 8-character reply is decoded. "0A1B2C3D" becomes the bytes 0x0A, 0x1B,
          // 0x2C, 0x3D. Any other reply ends the wait with ErroBT, and non-hex text throws.
          if(a.Length == 8)
          {
            codigo.Value = new byte[]
            {
              Convert.ToByte(a.Substring( 0, 2), 16),
              Convert.ToByte(a.Substring( 2, 2), 16),
              Convert.ToByte(a.Substring( 4, 2), 16),
              Convert.ToByte(a.Substring( 6, 2), 16)
            };

            ret = BootloaderStartResult.Ok;
          }
        }

        done = true;
      };
      
      btService.AddHandler(ComandosBluetooth.BootloaderStart, handler);

      btService.EnviarComando(ComandosBluetooth.BootloaderStart);

      while(!done && btService.BluetoothConectado)
      {
        await Task.Delay(100);
      }

      btService.RemoveHandler(ComandosBluetooth.BootloaderStart, handler);

      return ret;
    }

    /// <summary>
    /// Asks the scanner to enter bootloader mode. Newer firmware needs an AES-encrypted packet
    /// built from a challenge and the serial number, while older firmware gets a plain command.
    /// Returns Desconectou only when the link drops before any reply was mapped.
    /// </summary>
    public async Task<IniciaModoBootloaderResult> IniciaModoBootloaderAsync()
    {
      bool done = false;
      // None marks "no mapped reply yet", which the final check uses to tell a lost link apart
      // from an answer already received.
      IniciaModoBootloaderResult ret = IniciaModoBootloaderResult.None;

      BluetoothService.BluetoothCommandDelegate handler = delegate(ComandosBluetooth c, string s, string a)
      {
        switch(a)
        {
          case "OK":      ret = IniciaModoBootloaderResult.Ok; break;
          case "Erro_01": ret = IniciaModoBootloaderResult.ErroSistemaConectado; break;
          case "Erro_02": ret = IniciaModoBootloaderResult.ErroBt; break;
        }

        done = true;
      };

      // The Bootloader delegate is registered before the challenge exchange and removed in the
      // finally block, so an early return still removes it.
      btService.AddHandler(ComandosBluetooth.Bootloader, handler);

      try
      {
        if(btService.VersaoFirmware.RequerBootloaderSync)
        {
          Result<byte[]> codigo = new Result<byte[]>();
          var bootloaderStartResult = await BootloaderStartAsync(codigo);
          if (bootloaderStartResult == BootloaderStartResult.ErroBT)
          {
            return IniciaModoBootloaderResult.ErroBt;
          }

          // The 32-byte key is a copy of 32 bytes taken from offset 32 of BluetoothService.Values.
          // Some positions are then overwritten with challenge bytes and serial bytes.
          var chaveInicial = BluetoothService.Values.Skip(32).Take(32).ToArray();
          // The serial must be decimal text, otherwise Int32.Parse throws. Only its low 16 bits
          // are used.
          int keyCaminautoInt = Int32.Parse(btService.Serial);
          chaveInicial[3] = codigo.Value[0];
          // Serial "01234" is 1234 = 0x04D2, so position 12 gets 0x04 and position 22 gets 0xD2.
          chaveInicial[12] = (byte)((keyCaminautoInt & 0xFF00) >> 8);
          chaveInicial[13] = codigo.Value[1];
          chaveInicial[22] = (byte)(keyCaminautoInt & 0xFF);
          chaveInicial[23] = codigo.Value[3];

          // Seven random bytes fill the packet's padding positions, so repeated requests encrypt
          // to different packets.
          var bytesAleatorios = new byte[7];
          using (var rndNumberGenerator = RandomNumberGenerator.Create())
          {
            rndNumberGenerator.GetBytes(bytesAleatorios);
          }

          // The 16-byte packet places two fixed marker bytes at the ends and puts the serial's two
          // bytes and all four challenge bytes in fixed positions between random bytes. Its size
          // must equal the AES block.
          var dadosEnvioInicial = new byte[] 
          {
            0xAA,
            bytesAleatorios[0],
            0x2,
            bytesAleatorios[1],
            (byte)((keyCaminautoInt & 0xFF00) >> 8),
            (byte)(keyCaminautoInt & 0xFF),
            codigo.Value[0],
            codigo.Value[1],
            codigo.Value[2],
            codigo.Value[3],
            bytesAleatorios[2],
            bytesAleatorios[3],
            bytesAleatorios[4],
            bytesAleatorios[5],
            bytesAleatorios[6],
            0x55
          };

          using (Aes aesAlg = Aes.Create())
          {
            aesAlg.Mode = System.Security.Cryptography.CipherMode.CBC;
            aesAlg.BlockSize = 16 * 8;
            aesAlg.KeySize = 256;
            aesAlg.Key = chaveInicial;

            using (ICryptoTransform encryptor = aesAlg.CreateEncryptor())
            {
              var encryptedData = new byte[16];
              // Exactly one 16-byte block is encrypted with TransformBlock, with no final block.
              encryptor.TransformBlock(dadosEnvioInicial, 0, 16, encryptedData, 0);

              // The ciphertext goes out as uppercase hex, two characters per byte, 32 characters
              // in all.
              btService.EnviarComando(ComandosBluetooth.Bootloader, encryptedData.Aggregate("", ((c, n) => c + n.ToString("X2"))));
            }

          }
        }
        else
        {
          // Older firmware gets its VersaoModoBootloader text as the argument when that is set,
          // and no argument otherwise.
          if(btService.VersaoFirmware.VersaoModoBootloader != null)
          {
            btService.EnviarComando(ComandosBluetooth.Bootloader, btService.VersaoFirmware.VersaoModoBootloader);
          }
          else
          {
            btService.EnviarComando(ComandosBluetooth.Bootloader);
          }
          
        }

        while(!done && btService.BluetoothConectado)
        {
          await Task.Delay(100);
        }
      }
      finally
      {
        btService.RemoveHandler(ComandosBluetooth.Bootloader, handler);
      }

      if (!btService.BluetoothConectado && ret == IniciaModoBootloaderResult.None)
        ret = IniciaModoBootloaderResult.Desconectou;

      return ret;
    }

    /// <summary>
    /// Each entry holds three 4-hex-digit fields that go to the Ajuste constructor. As with the
    /// actuator list, no count-versus-parts check is made.
    /// </summary>
    public async Task<ListarAjustesResult> ListarAjustesAsync(Result<List<Ajuste>> Ajustes)
    {
      bool done = false;
      ListarAjustesResult ret = ListarAjustesResult.Ok;

      // The output list is assigned before the command is sent, so callers always get a list,
      // empty on error, and partly filled if a later entry fails to parse.
      var ajustes = Ajustes.Value = new List<Ajuste>();

      BluetoothService.BluetoothCommandDelegate handler = delegate(ComandosBluetooth c, string s, string a)
      {
        switch(a)
        {
          case "Erro_01":
          {
            ret = ListarAjustesResult.ErroNaoConectado;
            break;
          }

          case "Erro_02":
          {
            ret = ListarAjustesResult.ErroKernelOcupado;
            break;
          }

          default:
          {
            try
            {
              string[] entrada = a.Split('~');
              int qtde = Convert.ToInt32(entrada[0], 16);

              for(int qt = 0; qt < qtde; qt++)
              {
                var ajuste = new Ajuste(Convert.ToInt32(entrada[qt+1].Substring(0, 4), 16), Convert.ToInt32(entrada[qt+1].Substring(4, 4), 16), Convert.ToInt32(entrada[qt+1].Substring(8, 4), 16));

                ajustes.Add(ajuste);
              }

              ret = ListarAjustesResult.Ok;
            }
            catch(Exception e)
            {
              logger.Warn(e, "Ocorreu um erro inesperado");
              ret = ListarAjustesResult.ErroBT;
            }

            break;
          }
        }

        done = true;
      };

      btService.AddHandler(ComandosBluetooth.ListarAjustes, handler);

      btService.EnviarComando(ComandosBluetooth.ListarAjustes);

      while(!done && btService.BluetoothConectado && btService.SistemaConectado)
      {
        await Task.Delay(100);
      }

      btService.RemoveHandler(ComandosBluetooth.ListarAjustes, handler);

      if(!btService.BluetoothConectado)
        ret = ListarAjustesResult.ErroBT;
      else if(!btService.SistemaConectado)
        ret = ListarAjustesResult.Desconectou;

      return ret;
    }

    public async Task<IniciarAjusteResult> IniciarAjusteAsync(int Identificador)
    {
      bool done = false;
      IniciarAjusteResult ret = IniciarAjusteResult.Ok;

      BluetoothService.BluetoothCommandDelegate handler = delegate(ComandosBluetooth c, string s, string a)
      {
        switch(a)
        {
          case "OK":           ret = IniciarAjusteResult.Ok; break;
          case "Erro_01":      ret = IniciarAjusteResult.ErroNaoConectado; break;
          case "Erro_02":      ret = IniciarAjusteResult.ErroKernelOcupado; break;
          case "Erro_03":      ret = IniciarAjusteResult.ErroAjusteInexistente; break;
        }

        done = true;
      };

      btService.AddHandler(ComandosBluetooth.AjusteIniciar, handler);

      // The identifier is the only argument, formatted by ToHexString(4).
      btService.EnviarComando(ComandosBluetooth.AjusteIniciar, Identificador.ToHexString(4));

      while(!done && btService.BluetoothConectado && btService.SistemaConectado)
      {
        await Task.Delay(100);
      }

      btService.RemoveHandler(ComandosBluetooth.AjusteIniciar, handler);

      if(!btService.BluetoothConectado)
        ret = IniciarAjusteResult.ErroBT;
      else if(!btService.SistemaConectado)
        ret = IniciarAjusteResult.Desconectou;

      return ret;
    }

    public async Task<CancelarAjusteResult> CancelarAjusteAsync()
    {
      bool done = false;
      CancelarAjusteResult ret = CancelarAjusteResult.Ok;

      BluetoothService.BluetoothCommandDelegate handler = delegate(ComandosBluetooth c, string s, string a)
      {
        switch(a)
        {
          case "Erro_01": ret = CancelarAjusteResult.ErroAjusteNaoIniciado; break;
          case "OK":      ret = CancelarAjusteResult.Ok; break;
        }

        done = true;
      };

      btService.AddHandler(ComandosBluetooth.AjusteCancelar, handler);

      btService.EnviarComando(ComandosBluetooth.AjusteCancelar);

      while(!done && btService.BluetoothConectado && btService.SistemaConectado)
      {
        await Task.Delay(100);
      }

      btService.RemoveHandler(ComandosBluetooth.AjusteCancelar, handler);

      if(!btService.BluetoothConectado)
        ret = CancelarAjusteResult.ErroBT;
      else if(!btService.SistemaConectado)
        ret = CancelarAjusteResult.Desconectou;

      return ret;
    }

    /// <summary>
    /// Reports which firmware the scanner is running. Unlike the other calls, it gives up after
    /// about two seconds and returns Timeout.
    /// </summary>
    public async Task<PingResult> PingAsync()
    {
      bool done = false;
      PingResult ret = PingResult.ErroBT;

      BluetoothService.BluetoothCommandDelegate handler = delegate(ComandosBluetooth c, string s, string a)
      {
        // The mode is read from the second delegate argument, not the third one that the other
        // commands inspect. Ping_Main and Ping_Normal both mean Normal, and an unknown value
        // leaves ErroBT.
        switch(s)
        {
          case "Ping_Main":
          case "Ping_Normal": ret = PingResult.Normal; break;
          case "Ping_OCS":    ret = PingResult.Osciloscopio; break;
          case "Ping_Sist":   ret = PingResult.Sistema; break;
          case "Ping_Boot":   ret = PingResult.Bootloader; break;
        }

        done = true;
      };

      btService.AddHandler(ComandosBluetooth.Ping, handler);

      btService.EnviarComando(ComandosBluetooth.Ping);
      var stopWatcher = new Stopwatch();
      stopWatcher.Start();

      bool timeout = false;
      // The elapsed-time test runs only after the first two conditions pass, so a finished or
      // disconnected wait leaves timeout false. Timeout is checked before the link state below.
      while(!done && btService.BluetoothConectado && !(timeout = stopWatcher.Elapsed.TotalSeconds > 2))
      {
        await Task.Delay(100);
      }

      btService.RemoveHandler(ComandosBluetooth.Ping, handler);

      if(timeout)
        ret = PingResult.Timeout;
      else if(!btService.BluetoothConectado)
        ret = PingResult.ErroBT;

      return ret;
    }

    /// <summary>
    /// Runs the scanner self test. "OK" and "Erro_0001" are fixed replies, and any other reply is
    /// treated as a found error, with its type and code filled in.
    /// </summary>
    public async Task<AutoTesteResult> AutoTeste(Result<int> Tipo, Result<string> Codigo)
    {
      bool done = false;
      AutoTesteResult ret = AutoTesteResult.ErroBT;

      BluetoothService.BluetoothCommandDelegate handler = delegate(ComandosBluetooth c, string s, string a)
      {
        switch(a)
        {
          case "OK":           ret = AutoTesteResult.Ok; break;
          case "Erro_0001":    ret = AutoTesteResult.ErroSistemaConectado; break;

          default:
          {
            ret = AutoTesteResult.ErroEncontrado;
            // In "Erro_0203A1", characters 5–6 "02" give type 2 and characters 7–10 give code
            // "03A1". A reply shorter than 11 characters throws inside the delegate.
            Tipo.Value = Convert.ToInt32(a.Substring(5, 2), 16);
            Codigo.Value = a.Substring(7, 4);
            break;
          }
        }

        done = true;
      };

      btService.AddHandler(ComandosBluetooth.AutoTeste, handler);

      btService.EnviarComando(ComandosBluetooth.AutoTeste);

      while(!done && btService.BluetoothConectado)
      {
        await Task.Delay(100);
      }

      btService.RemoveHandler(ComandosBluetooth.AutoTeste, handler);

      if(!btService.BluetoothConectado)
        ret = AutoTesteResult.ErroBT;

      return ret;
    }

    public Task<AjusteSetResult> AjusteSetIncAsync(Result<int> Valor)
    {
      return AjusteSetInternalAsync("Inc", Valor);
    }

    public Task<AjusteSetResult> AjusteSetDecAsync(Result<int> Valor)
    {
      return AjusteSetInternalAsync("Dec", Valor);
    }

    /// <summary>
    /// Sends "Set_Inc" or "Set_Dec" inside an Ajuste exchange. Only replies starting with "Set_"
    /// end the wait, and every other Ajuste reply is ignored while polling goes on.
    /// </summary>
    private async Task<AjusteSetResult> AjusteSetInternalAsync(string Comando, Result<int> Valor)
    {
      bool done = false;
      AjusteSetResult ret = AjusteSetResult.ErroBT;

      BluetoothService.BluetoothCommandDelegate handler = delegate(ComandosBluetooth c, string s, string a)
      {
        // "Set_OK" is tested first because "OK" is not hex and would throw in the value parse
        // below.
        if(a == "Set_OK")
        {
          ret = AjusteSetResult.Ok;
          done = true;
          return;
        }

        // "Set_1F" stores 31 in Valor. When Valor is null, only "Set_OK" can end the wait.
        if(Valor != null && a.StartsWith("Set_"))
        {
          Valor.Value = Convert.ToInt32(a.Substring(4), 16);
          ret = AjusteSetResult.Ok;
          done = true;
        }
      };

      btService.AddHandler(ComandosBluetooth.Ajuste, handler);

      btService.EnviarComando(ComandosBluetooth.Ajuste, "Set_" + Comando);

      while(!done && btService.BluetoothConectado)
      {
        await Task.Delay(100);
      }

      btService.RemoveHandler(ComandosBluetooth.Ajuste, handler);

      if(!btService.BluetoothConectado)
        ret = AjusteSetResult.ErroBT;

      return ret;
    }

    public async Task<RTCAtualResult> RTCAtual(DateTime Data)
    {
      bool done = false;
      RTCAtualResult ret = RTCAtualResult.ErroBT;

      BluetoothService.BluetoothCommandDelegate handler = delegate(ComandosBluetooth c, string s, string a)
      {
        switch(a)
        {
          case "OK":      ret = RTCAtualResult.Ok; break;
          case "Erro_01": ret = RTCAtualResult.SincroniaSugerida; break;
        }

        done = true;
      };

      btService.AddHandler(ComandosBluetooth.RTCAtual, handler);

      // The argument is day, month, year, weekday, hour, minute and second, each passed through
      // ToHexString(2) in that order. The weekday comes from DayOfWeek, where Sunday is 0.
      btService.EnviarComando(
        ComandosBluetooth.RTCAtual,
        Data.Day.ToHexString(2) +
        Data.Month.ToHexString(2) +
        Data.Year.ToHexString(2) +
        ((int)Data.DayOfWeek).ToHexString(2) +
        Data.Hour.ToHexString(2) +
        Data.Minute.ToHexString(2) +
        Data.Second.ToHexString(2));

      while(!done && btService.BluetoothConectado)
      {
        await Task.Delay(100);
      }

      btService.RemoveHandler(ComandosBluetooth.RTCAtual, handler);

      if(!btService.BluetoothConectado)
        return RTCAtualResult.ErroBT;

      return ret;
    }

    /// <summary>
    /// Any reply other than the two errors is read as a hex challenge. "1A2B3C4D" stores 439041101
    /// in Codigo, and non-hex text throws inside the delegate.
    /// </summary>
    public async Task<RTCSincStartResult> RTCSincStart(Result<UInt32> Codigo)
    {
      bool done = false;
      RTCSincStartResult ret = RTCSincStartResult.ErroBT;

      BluetoothService.BluetoothCommandDelegate handler = delegate(ComandosBluetooth c, string s, string a)
      {
        switch(a)
        {
          case "Erro_01": ret = RTCSincStartResult.ErroSistemaConectado; break;
          case "Erro_02": ret = RTCSincStartResult.ErroSessaoAberta; break;
          default:
          {
            ret = RTCSincStartResult.Ok;
            Codigo.Value = Convert.ToUInt32(a, 16);
            break;
          }
        }

        done = true;
      };

      btService.AddHandler(ComandosBluetooth.RTCSincStart, handler);

      btService.EnviarComando(ComandosBluetooth.RTCSincStart);

      while(!done && btService.BluetoothConectado)
      {
        await Task.Delay(100);
      }

      btService.RemoveHandler(ComandosBluetooth.RTCSincStart, handler);

      if(!btService.BluetoothConectado)
        return RTCSincStartResult.ErroBT;

      return ret;
    }

    public async Task<RTCSincUpdateResult> RTCSincUpdate(string Codigo)
    {
      bool done = false;
      RTCSincUpdateResult ret = RTCSincUpdateResult.ErroBT;

      BluetoothService.BluetoothCommandDelegate handler = delegate(ComandosBluetooth c, string s, string a)
      {
        switch(a)
        {
          case "OK":      ret = RTCSincUpdateResult.Ok; break;
          case "Erro_01": ret = RTCSincUpdateResult.ErroSistemaConectado; break;
          case "Erro_02": ret = RTCSincUpdateResult.ErroSessaoNaoAtiva; break;
          case "Erro_03": ret = RTCSincUpdateResult.ErroSenhaInvalida; break;
        }

        done = true;
      };

      btService.AddHandler(ComandosBluetooth.RTCSincUpdate, handler);

      btService.EnviarComando(ComandosBluetooth.RTCSincUpdate, Codigo);

      while(!done && btService.BluetoothConectado)
      {
        await Task.Delay(100);
      }

      btService.RemoveHandler(ComandosBluetooth.RTCSincUpdate, handler);

      if(!btService.BluetoothConectado)
        return RTCSincUpdateResult.ErroBT;

      return ret;
    }

    public async Task<LicencaUpdateResult> LicencaUpdate(string Codigo)
    {
      bool done = false;
      LicencaUpdateResult ret = LicencaUpdateResult.ErroBT;

      BluetoothService.BluetoothCommandDelegate handler = delegate(ComandosBluetooth c, string s, string a)
      {
        switch(a)
        {
          case "OK":           ret = LicencaUpdateResult.Ok; break;
          case "Erro_01":      ret = LicencaUpdateResult.ErroSistemaConectado; break;
          case "Erro_02":      ret = LicencaUpdateResult.ErroSincronizacao; break;
          case "Erro_03":      ret = LicencaUpdateResult.ErroSenhaInvalida; break;
          case "Erro_04":      ret = LicencaUpdateResult.ErroLicencaInexistente; break;
        }

        done = true;
      };

      btService.AddHandler(ComandosBluetooth.LicencaUpdate, handler);

      btService.EnviarComando(ComandosBluetooth.LicencaUpdate, Codigo);

      while(!done && btService.BluetoothConectado)
      {
        await Task.Delay(100);
      }

      btService.RemoveHandler(ComandosBluetooth.LicencaUpdate, handler);

      if(!btService.BluetoothConectado)
        return LicencaUpdateResult.ErroBT;

      return ret;
    }

    /// <summary>
    /// Serialized through the inherited async lock and released in the finally block, so two
    /// license checks never wait on the same command at once. Returns the license data in
    /// DadosLiberacao.
    /// </summary>
    public async Task<LicencaDataCheckResult> LicencaDataCheck(int Licenca, Result<DadosLiberacao> DadosLiberacao)
    {
      await AsyncLockWait("LicencaDataCheck");

      try
      {
        bool done = false;
        LicencaDataCheckResult ret = LicencaDataCheckResult.ErroBT;

        BluetoothService.BluetoothCommandDelegate handler = delegate(ComandosBluetooth c, string s, string a)
        {
          switch(a)
          {
            // Erro_I and CmdInexistente both mean the firmware lacks this command.
            case "Erro_I":
            case "CmdInexistente":
            {
              ret = LicencaDataCheckResult.HardwareNaoSuportado; break;
            }

            case "Erro_01": ret = LicencaDataCheckResult.ErroSistemaConectado; break;
            case "Erro_02": ret = LicencaDataCheckResult.ErroSincronizacao; break;
            case "Erro_03": ret = LicencaDataCheckResult.ErroLicencaInexistente; break;

            default:
            {
              // Reply layout in hex pairs: system at 0–1, day at 2–3, month at 4–5, year minus
              // 2000 at 6–7, flags at 8–9, extra days at 10–11, release type at 12–13. "1F0C18"
              // gives 31/12/2024.
              int dia = Convert.ToInt32(a.Substring(2, 2), 16);
              int mes = Convert.ToInt32(a.Substring(4, 2), 16);
              int ano = Convert.ToInt32(a.Substring(6,2), 16) + 2000;

              // An impossible date, such as day 0, still returns Ok. The data then reports
              // NaoLiberado with DateTime.MinValue, and the system comes from the requested
              // license number instead of the reply.
              if(!DateTime.TryParseExact(String.Format("{0:00}/{1:00}/{2:0000}", dia, mes, ano), "dd/MM/yyyy", null, System.Globalization.DateTimeStyles.None, out DateTime DataBloqueio))
              {
                var dadosLiberacao = new DadosLiberacao()
                {
                  Sistema = (SistemaLiberacao)Licenca,
                  TipoLiberacao = TipoLiberacao.NaoLiberado,
                  DataBloqueio = DateTime.MinValue
                };

                DadosLiberacao.Value = dadosLiberacao;
                ret = LicencaDataCheckResult.Ok;
                done = true;
                return;
              }

              // Release type values above 8 are forced to 0 before the cast.
              var enumValue = Convert.ToByte(a.Substring(12, 2), 16);
              if (enumValue > 8)
              {
                enumValue = 0;
              }

              {
                var dadosLiberacao = new Raven.ScannerDiesel.Core.Model.DadosLiberacao()
                {
                  Sistema       = (SistemaLiberacao)Convert.ToInt32(a.Substring(0, 2), 16),
                  DataBloqueio  = DataBloqueio,
                  Flags = Convert.ToByte(a.Substring(8, 2), 16),
                  DiasExtras = Convert.ToByte(a.Substring(10, 2), 16),
                  TipoLiberacao = (TipoLiberacao)enumValue
                };

                DadosLiberacao.Value = dadosLiberacao;

                ret = LicencaDataCheckResult.Ok;
              }

              break;
            }
          }

          done = true;
        };

        btService.AddHandler(ComandosBluetooth.LicencaDataCheck, handler);

        btService.EnviarComando(ComandosBluetooth.LicencaDataCheck, Licenca.ToHexString(2));

        while(!done && btService.BluetoothConectado)
        {
          await Task.Delay(100);
        }

        btService.RemoveHandler(ComandosBluetooth.LicencaDataCheck, handler);

        if(!btService.BluetoothConectado)
          return LicencaDataCheckResult.ErroBT;

        return ret;
      }
      finally
      {
        // Released on every path, including exceptions, so later checks are not blocked.
        AsyncRelease("LicencaDataCheck");
      }
    }

    /// <summary>
    /// Stops the running system app and waits until the main app reports it has started, or until
    /// the firmware replies that it does not know the command. Other ArquivoInterromper replies do
    /// not end the wait.
    /// </summary>
    public async Task ArquivoInterromper()
    {
      bool done = false;

      BluetoothService.BluetoothCommandDelegate handler = delegate(ComandosBluetooth c, string s, string a)
      {
        if(c == ComandosBluetooth.MainAppStarted || (c == ComandosBluetooth.ArquivoInterromper && a == "CmdInexistente"))
        {
          done = true;
        }
      };

      btService.AddHandler(ComandosBluetooth.ArquivoInterromper, handler);
      btService.AddHandler(ComandosBluetooth.MainAppStarted, handler);

      btService.EnviarComando(ComandosBluetooth.ArquivoInterromper);

      while (!done && btService.BluetoothConectado)
      {
        await Task.Delay(100);
      }

      btService.RemoveHandler(ComandosBluetooth.ArquivoInterromper, handler);
      btService.RemoveHandler(ComandosBluetooth.MainAppStarted, handler);
    }

    /// <summary>
    /// Any ArquivoLimpaCache reply ends the wait. No result is returned, and a lost link simply
    /// ends it.
    /// </summary>
    public async Task ArquivoLimpaCache()
    {
      bool done = false;

      BluetoothService.BluetoothCommandDelegate handler = delegate(ComandosBluetooth c, string s, string a)
      {
        if(c == ComandosBluetooth.ArquivoLimpaCache)
        {
          done = true;
        }
      };

      btService.AddHandler(ComandosBluetooth.ArquivoLimpaCache, handler);

      btService.EnviarComando(ComandosBluetooth.ArquivoLimpaCache);

      while(!done && btService.BluetoothConectado)
      {
        await Task.Delay(100);
      }

      btService.RemoveHandler(ComandosBluetooth.ArquivoLimpaCache, handler);
    }

    /// <summary>
    /// Starts the cached system firmware and waits for SistAppStarted. Only an Erro_01 reply makes
    /// it return false.
    /// </summary>
    public async Task<bool> ArquivoExecutar(string CodigoSistema)
    {
      bool erro = false;
      bool done = false;

      BluetoothService.BluetoothCommandDelegate handler = delegate(ComandosBluetooth c, string s, string a)
      {
        if(c == ComandosBluetooth.ArquivoExecutar && a == "Erro_01")
        {
          erro = true;
          done = true;
        }

        if(c == ComandosBluetooth.SistAppStarted)
        {
          done = true;
        }
      };

      btService.AddHandler(ComandosBluetooth.ArquivoExecutar, handler);
      btService.AddHandler(ComandosBluetooth.SistAppStarted, handler);
      btService.EnviarComando(ComandosBluetooth.ArquivoExecutar, CodigoSistema);

      while(!done && btService.BluetoothConectado)
      {
        await Task.Delay(100);
      }

      btService.RemoveHandler(ComandosBluetooth.ArquivoExecutar, handler);
      btService.RemoveHandler(ComandosBluetooth.SistAppStarted, handler);

      return !erro;
    }

    /// <summary>
    /// Asks the scanner to load a firmware from its cache and check the CRC and size. Erro_03 and
    /// unknown replies keep ErroBT, and so does a lost link, since there is no override afterwards.
    /// </summary>
    public async Task<ArquivoCacheLoadResult> ArquivoCacheLoad(string CodigoSistema, string CRC, int Tamanho)
    {
      ArquivoCacheLoadResult ret = ArquivoCacheLoadResult.ErroBT;
      bool done = false;

      BluetoothService.BluetoothCommandDelegate handler = delegate(ComandosBluetooth c, string s, string a)
      {
        switch(a)
        {
          case "OK":           ret = ArquivoCacheLoadResult.Ok; break;
          case "Erro_01":      ret = ArquivoCacheLoadResult.NaoPresenteNoCache; break;
          case "Erro_02":      ret = ArquivoCacheLoadResult.ErroScannerBloqueado; break;
          case "Erro_04":      ret = ArquivoCacheLoadResult.ErroArquivoInconsistente; break;
          case "Erro_05":      ret = ArquivoCacheLoadResult.ErroInterno; break;
        }

        done = true;
      };

      btService.AddHandler(ComandosBluetooth.ArquivoCacheLoad, handler);

      // The argument is the system code, then the CRC text, then the size from ToHexString(8), in
      // the same layout as the update header in InstalarFirmwareSistema.
      btService.EnviarComando(ComandosBluetooth.ArquivoCacheLoad, CodigoSistema + CRC + Tamanho.ToHexString(8));

      while(!done && btService.BluetoothConectado)
      {
        await Task.Delay(100);
      }

      btService.RemoveHandler(ComandosBluetooth.ArquivoCacheLoad, handler);

      return ret;
    }

    /// <summary>
    /// Sends the user's answer to a message box shown during an adjustment. Any value other than Ok
    /// or Sim is sent as "NAO".
    /// </summary>
    public void AjusteMessageBox(RespostaMsgBox Resposta)
    {
      string Param;
      switch (Resposta)
      {
        case RespostaMsgBox.Ok:             Param = "OK"; break;
        case RespostaMsgBox.Sim:            Param = "SIM"; break;
        case RespostaMsgBox.Nao: default:   Param = "NAO"; break;
      }

      // This and the other Ajuste senders below register no delegate and do not wait. Any reply
      // goes to whatever handler is registered for Ajuste at the time.
      btService.EnviarComando(ComandosBluetooth.Ajuste, "MsgBox_" + Param);
    }

    public void AjusteSet(int Valor)
    {
      // The integer overload formats with ToHexString(8), while the string overload sends the text
      // as given.
      btService.EnviarComando(ComandosBluetooth.Ajuste, "Set_" + Valor.ToHexString(8));
    }

    public void AjusteSet(string Valor)
    {
      btService.EnviarComando(ComandosBluetooth.Ajuste, "Set_" + Valor);
    }

    public void AjusteBarGrafOK ()
    {
      btService.EnviarComando(ComandosBluetooth.Ajuste, "BarGraf_OK");
    }

    public void AjusteMudaValor (int Valor)
    {
      btService.EnviarComando(ComandosBluetooth.Ajuste, "MudaValor_" + Valor.ToHexString(8));
    }

    public void AjusteMudaEstado (int Valor)
    {
      btService.EnviarComando(ComandosBluetooth.Ajuste, "MudaEstado_" + Valor.ToHexString(4));
    }

    public void AjusteLeiturasContinuar ()
    {
      btService.EnviarComando(ComandosBluetooth.Ajuste, "Leituras_Continuar");
    }
    
    public void AjusteFalhasContinuar ()
    {
      btService.EnviarComando(ComandosBluetooth.Ajuste, "Falhas_Continuar");
    }

    /// <summary>
    /// Same as the second half of ReconectarAsync but with a promiscuous connection, and with no
    /// firmware step. Only PromiscuoOn counts as success.
    /// </summary>
    public async Task<bool> ReconectarPromiscuoAsync(string CodigoSistema)
    {
      SetarSistemaResult resSisResult = await this.SetarSistemaExAsync(CodigoSistema);
      if (resSisResult == SetarSistemaResult.Ok)
      {
        var resultFuncoes = new Result<FuncoesSuportadas>();
        PromiscuoConectarResult resCon = await this.ConectarPromiscuoAsync(resultFuncoes);
        if (resCon == PromiscuoConectarResult.PromiscuoOn)
          return true;
      }
      return false;
    }

    public async Task<PromiscuoConectarResult> ConectarPromiscuoAsync(Result<FuncoesSuportadas> funcoes)
    {
      bool done = false;
      PromiscuoConectarResult ret = PromiscuoConectarResult.ErroBT;

      BluetoothService.BluetoothCommandDelegate handler = delegate (ComandosBluetooth c, string s, string a)
      {
        // "ON_abcde" carries the same five function flags as ParseConectarCommand and sets
        // SistemaConectado. "OFF" clears it. Any other reply ends the wait with ErroBT unless the
        // link drops.
        string[] args = a.Split('_');
        if (args[0] == "ON")
        {
          funcoes.Value |= (args[1][0] == '1' ? FuncoesSuportadas.Leitura : 0);
          funcoes.Value |= (args[1][1] == '1' ? FuncoesSuportadas.CodigoECU : 0);
          funcoes.Value |= (args[1][2] == '1' ? FuncoesSuportadas.Atuador : 0);
          funcoes.Value |= (args[1][3] == '1' ? FuncoesSuportadas.Avancado : 0);
          funcoes.Value |= (args[1][4] == '1' ? FuncoesSuportadas.Falha : 0);
          ret = PromiscuoConectarResult.PromiscuoOn;
          btService.SistemaConectado = true;
        }
        else if (args[0] == "OFF")
        {
          ret = PromiscuoConectarResult.PromiscouOff;
          btService.SistemaConectado = false;
        }

        done = true;
      };

      btService.AddHandler(ComandosBluetooth.PromiscuoConectar, handler);

      btService.EnviarComando(ComandosBluetooth.PromiscuoConectar);

      while (!done && btService.BluetoothConectado)
      {
        await Task.Delay(100);
      }

      btService.RemoveHandler(ComandosBluetooth.PromiscuoConectar, handler);

      if (!btService.BluetoothConectado)
        ret = PromiscuoConectarResult.ErroBT;

      return ret;
    }

    /// <summary>
    /// Any PromiscuoSet reply counts as success, whatever its text. The value is sent through
    /// ToHexString(2).
    /// </summary>
    public async Task<PromiscuoSetResult> PromiscuoSet(int Valor)
    {
      bool done = false;
      PromiscuoSetResult ret = PromiscuoSetResult.ErroBT;

      BluetoothService.BluetoothCommandDelegate handler = delegate (ComandosBluetooth c, string s, string a)
      {
        ret = PromiscuoSetResult.Ok;
        done = true;
      };

      btService.AddHandler(ComandosBluetooth.PromiscuoSet, handler);

      btService.EnviarComando(ComandosBluetooth.PromiscuoSet, Valor.ToHexString(2));

      while (!done && btService.BluetoothConectado)
      {
        await Task.Delay(100);
      }

      btService.RemoveHandler(ComandosBluetooth.PromiscuoSet, handler);

      if (!btService.BluetoothConectado)
        ret = PromiscuoSetResult.ErroBT;

      return ret;
    }
  }
}
