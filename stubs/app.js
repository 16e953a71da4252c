// Stand-in for the Electron app that appw.exe starts as app.exe with ELECTRON_AS_NODE=1; here
// app.exe is a link to node and this script its first argument. It writes each other argument as
// one line of its output, one a second, and logs to stderr what it sends and what it gets.
if (process.env.ELECTRON_AS_NODE !== '1') {
    console.error('app.js runs only as Node: ELECTRON_AS_NODE is not 1');
    process.exit(1);
}

const lines = process.argv.slice(2);
function send() {
    if (lines.length == 0) return;
    const line = lines.shift();
    console.error('sent: ' + line);
    process.stdout.write(line + '\n');
    setTimeout(send, 1000);
}
send();

require('readline').createInterface({ input: process.stdin }).on('line', function (line) {
    console.error('got: ' + line);
    if (line == '#@closing') process.exit(0);
}).on('close', function () {
    process.exit(0);
});
