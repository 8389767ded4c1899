#!/usr/bin/env python3
"""Stand-in for the hosts codHQ talks to and that are not here: a Call of Duty 1 / 2 game server
and a CoD master server. Plain stand-ins, not the real programs.

  codserver.py server <port> <state.json>     game server on 127.0.0.1:<port>
  codserver.py master <port> <ip:port> ...    master server listing the given game servers

Quake 3 connectionless packets: every datagram starts with four 0xFF bytes. The game server reads its
state (cvars, files, players, bans) from the JSON file at every packet and writes it back when a command
changed it, so a test or a user may edit the file while it runs. Rcon replies longer than 1000 bytes go
out in several datagrams; PunkBuster replies echo their command on a first line `PB-Admin <command>`,
and the PB player list goes out a line a datagram.
"""
import hashlib
import json
import re
import socket
import struct
import sys

HEADER = b'\xff\xff\xff\xff'
CHUNK = 1000


def tokenize(text):
    """Q3 style: whitespace splits, a quote groups and also ends a plain word. Yields (word, end)."""
    i = 0
    while i < len(text):
        if text[i] <= ' ':
            i += 1
        elif text[i] == '"':
            end = text.find('"', i + 1)
            end = len(text) if end < 0 else end
            yield text[i + 1:end], end + 1
            i = end + 1
        else:
            start = i
            while i < len(text) and text[i] > ' ' and text[i] != '"':
                i += 1
            yield text[start:i], i


def clean(name):
    return re.sub(r'\^[0-9]', '', name)


def find_cvar(cvars, name):
    return next((k for k in cvars if k.lower() == name.lower()), None)


def find_player(state, name):
    return next((p for p in state['players']
                 if name.lower() in (p['name'].lower(), clean(p['name']).lower())), None)


def info_string(pairs):
    return ''.join('\\%s\\%s' % (k, v) for k, v in pairs)


def serverinfo(state):
    return [(k, v) for k, v in state['cvars'].items()
            if 'password' not in k and not k.startswith('sv_mapRotation')]


def map_file(state, name):
    ext = 'bsp' if state['cvars']['protocol'] == '6' else 'd3dbsp'
    return 'maps/mp/%s.%s' % (name, ext)


def load_map(state, name):
    if map_file(state, name) not in state['files']:
        return "Can't find map %s\n" % map_file(state, name)
    state['cvars']['mapname'] = name
    for player in state['players']:
        player['score'] = 0
    return ''


def map_rotate(state):
    cvars = state['cvars']
    words = (cvars.get('sv_mapRotationCurrent') or cvars['sv_mapRotation']).split()
    text = ''
    while words:
        word = words.pop(0)
        if word == 'gametype' and words:
            cvars['g_gametype'] = words.pop(0)
        elif word == 'map' and words:
            cvars['sv_mapRotationCurrentmap'] = words[0]
            text = load_map(state, words.pop(0))
            break
    cvars['sv_mapRotationCurrent'] = ' '.join(words)
    return text


def remove_player(state, player, ban):
    state['players'].remove(player)
    if ban:
        state['bans'].append(player['name'])
    return '%s^7 was kicked\n' % player['name']


def punkbuster(state, args):
    """Returns the datagrams of a pb_sv_ command, or None when the command is not one."""
    cmd = args[0].lower()
    players = state['players']
    pb = 'PunkBuster Server: '
    head = 'PB-Admin %s\n' % ' '.join(args)
    if cmd == 'pb_sv_plist':
        lines = [head + pb + 'Player List: [Slot #] [GUID] [Address] [Status] [Power] [Auth Rate] [Recent SS] [O/S] [Name]\n']
        for slot, p in enumerate(players, 1):
            guid = hashlib.md5(clean(p['name']).encode()).hexdigest()
            lines.append('%s%d  %s(-) 127.0.0.1:%d OK   1 5.0 0 (W) "%s"\n' % (pb, slot, guid, 28960 + slot, clean(p['name'])))
        return lines + [pb + 'End of Player List (%d Players)\n' % len(players)]
    if cmd == 'pb_sv_banlist':
        return [head + pb + 'Ban List:\n' + ''.join('%s%d %s\n' % (pb, i, n) for i, n in enumerate(state['bans'], 1))
                + pb + 'End of Ban List (%d of %d displayed)\n' % (len(state['bans']), len(state['bans']))]
    if cmd == 'pb_sv_cvarlist':
        return [head + pb + 'CVAR List:\n' + ''.join('%s%s = %s\n' % (pb, k, v) for k, v in serverinfo(state))
                + pb + 'End of CVAR List\n']
    if cmd in ('pb_sv_kick', 'pb_sv_ban', 'pb_sv_getss'):
        slot = int(args[1]) if len(args) > 1 and args[1].isdigit() else 0
        if not 0 < slot <= len(players):
            return [head + pb + 'No player in slot %d\n' % slot]
        player = players[slot - 1]
        if cmd == 'pb_sv_getss':
            return [head + pb + 'Screen Shot requested from %d %s\n' % (slot, clean(player['name']))]
        remove_player(state, player, cmd == 'pb_sv_ban')
        return [head + pb + '%s (slot #%d) %s\n' % (clean(player['name']), slot, 'Banned' if cmd == 'pb_sv_ban' else 'Kicked')]
    return None


def command(state, text):
    """Runs one rcon command; returns the datagrams of its reply."""
    args = [word for word, end in tokenize(text)]
    if not args:
        return ['']
    cmd = args[0].lower()
    cvars = state['cvars']
    players = state['players']
    if cmd.startswith('pb_sv_') and cvars.get('pb') == '1':
        reply = punkbuster(state, args)
        if reply is not None:
            return reply
    if cmd == 'status':
        out = 'map: %s\nnum score ping name            lastmsg address               qport rate\n' % cvars['mapname']
        out += '--- ----- ---- --------------- ------- --------------------- ----- -----\n'
        for num, p in enumerate(players):
            out += '%3d %5d %4d %s^7 %7d 127.0.0.1:%-11d %5d %5d\n' % (num, p['score'], p['ping'], p['name'], 0, 28961 + num, num, 25000)
        return [out]
    if cmd == 'dir':
        folder = args[1].strip('/') if len(args) > 1 else ''
        ext = args[2] if len(args) > 2 else ''
        names = [f.rsplit('/', 1)[-1] for f in sorted(state['files'])
                 if (f.rsplit('/', 1)[0] if '/' in f else '') == folder and f.endswith(ext)]
        return ['Directory of %s %s\n---------------\n' % (args[1] if len(args) > 1 else '', ext) + ''.join(n + '\n' for n in names)]
    if cmd == 'map' and len(args) > 1:
        return [load_map(state, args[1])]
    if cmd == 'map_restart':
        return [load_map(state, cvars['mapname'])]
    if cmd == 'map_rotate':
        return [map_rotate(state)]
    if cmd in ('kick', 'banuser', 'tempbanuser', 'dumpuser') and len(args) > 1:
        player = find_player(state, args[1])
        if player is None:
            return ['Player %s is not on the server\n' % args[1]]
        if cmd == 'dumpuser':
            return ['userinfo\n--------\n' + ''.join('%-16s%s\n' % (k, v) for k, v in player.items())]
        return [remove_player(state, player, cmd == 'banuser')]
    if cmd == 'exec' and len(args) > 1:
        if args[1] not in state['files']:
            return ["couldn't exec %s\n" % args[1]]
        out = 'execing %s\n' % args[1]
        for line in state['files'][args[1]].split('\n'):
            out += ''.join(command(state, line))
        return [out]
    name = find_cvar(cvars, args[0])
    if name is None:
        return ['Unknown command "%s"\n' % args[0]]
    if len(args) == 1:
        return ['"%s" is:"%s^7" default:"^7"\n' % (name, cvars[name])]
    cvars[name] = args[1]
    return ['']


def answer(state, line):
    """The datagrams that answer one connectionless packet."""
    words = list(tokenize(line))
    if not words:
        return []
    cmd = words[0][0].lower()
    cvars = state['cvars']
    if cmd == 'getinfo':
        info = [(k, cvars[k]) for k in ('protocol', 'sv_hostname', 'mapname', 'sv_maxclients', 'g_gametype', 'pb') if k in cvars]
        info += [('clients', len(state['players'])), ('pure', cvars.get('sv_pure', '0'))]
        return ['infoResponse\n' + info_string(info)]
    if cmd == 'getstatus':
        return ['statusResponse\n' + info_string(serverinfo(state)) + '\n'
                + ''.join('%d %d "%s"\n' % (p['score'], p['ping'], p['name']) for p in state['players'])]
    if cmd != 'rcon':
        return []
    password = cvars.get(find_cvar(cvars, 'rcon_password') or find_cvar(cvars, 'rconpassword'), '')
    if not password:
        replies = ['No rconpassword set on the server.\n']
    elif len(words) < 2 or words[1][0] != password:
        replies = ['Bad rconpassword.\n']
    else:
        replies = command(state, line[words[1][1]:])
    chunks = []
    for text in replies:
        chunks += [text[i:i + CHUNK] for i in range(0, max(len(text), 1), CHUNK)]
    return ['print\n' + chunk for chunk in chunks]


def serve(port, path):
    sock = socket.socket(socket.AF_INET, socket.SOCK_DGRAM)
    sock.bind(('127.0.0.1', port))
    while True:
        data, address = sock.recvfrom(4096)
        if not data.startswith(HEADER):
            continue
        with open(path) as f:
            state = json.load(f)
        before = json.dumps(state, sort_keys=True)
        replies = answer(state, data[4:].decode('latin-1'))
        if json.dumps(state, sort_keys=True) != before:
            with open(path, 'w') as f:
                json.dump(state, f, indent=1)
        for reply in replies:
            sock.sendto(HEADER + reply.encode('latin-1'), address)


def master(port, servers):
    sock = socket.socket(socket.AF_INET, socket.SOCK_DGRAM)
    sock.bind(('127.0.0.1', port))
    listing = b''
    for server in servers:
        host, server_port = server.rsplit(':', 1)
        listing += b'\\' + socket.inet_aton(host) + struct.pack('>H', int(server_port))
    while True:
        data, address = sock.recvfrom(4096)
        if data.startswith(HEADER) and data[4:].lower().startswith(b'getservers '):
            sock.sendto(HEADER + b'getserversResponse\n\0' + listing + b'\\EOT', address)


if __name__ == '__main__':
    if sys.argv[1] == 'server':
        serve(int(sys.argv[2]), sys.argv[3])
    else:
        master(int(sys.argv[2]), sys.argv[3:])
