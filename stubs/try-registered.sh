#!/usr/bin/env bash
# Try helper that begins behind the agent key check. The utility enables data collection only after
# an agent key passes the maker's signature check, which stays in force (its stand-in,
# Wrapper.AwsIot.CheckAgentKey, refuses every key). To try the agent here, this writes the agent's
# config, through the project's own ConfigManager, as the utility's Apply leaves it once a key has
# passed: the cloud's Domain and authentication, collection enabled. Send histories start empty.
#   stubs/try-registered.sh [domain] [auth id] [auth password]   (defaults: the cloud stand-in's)
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
script=$(mktemp --suffix=.cs)
trap 'rm -f "$script"' EXIT
cat > "$script" <<CS
var path = "/usr/share/MIVOLIX/DC Agent for SC-V7000/Config/DcAgentSCV7000Config.xml";
System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
var manager = Configuration.ConfigManager.GetInstance();
manager.AppConfig.SetDefault();
manager.AppConfig.Communication.Domain = "${1:-localhost:8443}";
manager.AppConfig.Communication.AuthServiceID = "${2:-stand-in-id}";
manager.AppConfig.Communication.AuthServicePassword = "${3:-stand-in-password}";
manager.AppConfig.Common.CommunicationStatus = Configuration.FunctionStatus.STATUS_ENABLE;
manager.AppConfig.Common.GatewayStatus = Configuration.FunctionStatus.STATUS_ENABLE;
System.Console.WriteLine("config written: " + (manager.WriteCryptedConfigFile(path) == 0));
manager.Dispose();
CS
cd "$root/bin"
MONO_IOMAP=all csharp -r:Configuration.dll -r:Gateway.Log.dll "$script"
